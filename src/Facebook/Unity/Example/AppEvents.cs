/*
 * A menu screen with one button that logs an achievement-unlocked app event carrying a description
 * parameter, then updates the status text and writes to the log view.
 */
namespace Facebook.Unity.Example
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// This class is an example of basic Facebook initialization and use of AppEvents
    /// </summary>
    internal class AppEvents : MenuBase
    {
        protected override void getGui()
        {
            if (Button("Log FB App Event"))
            {
                this.status = "Logged FB.AppEvent";
                var eventName = Facebook.Unity.AppEventName.AchievementUnlocked;
                // A null float? sends the event with no numeric value to sum.
                var maybeSum = default(float?);
                var parameters = new Dictionary<string, object>();
                parameters.Add(AppEventParameterName.Description, "Clicked 'Log AppEvent' button");
                FB.LogAppEvent(
                    eventName,
                    maybeSum,
                    parameters);
                LogView.AddLog("You may see results showing up at https:" +
                               "//www.facebook.com/analytics/" + FB.AppId);
            }
        }
    }
}
