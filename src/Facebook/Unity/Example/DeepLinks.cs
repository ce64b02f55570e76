namespace Facebook.Unity.Example
{
    using UnityEngine;

    /// <summary>
    /// This class is an example of basic Facebook initialization and use of App Deeplinking.
    /// </summary>
    internal class DeepLinks : MenuBase
    {
        protected override void getGui()
        {
            if (Button("Get Deep Link"))
            {
                this.CallFBGetDeepLink();
            }
        }

        private void CallFBGetDeepLink()
        {
            // The deep link arrives in a callback, passed to the inherited handleResult.
            FB.GetDeepLink(this.handleResult);
        }
    }
}
