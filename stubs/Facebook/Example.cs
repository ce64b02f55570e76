// Stand-in for the Facebook SDK's example menus base (Facebook.Unity.Example): no GUI; the host clicks a button by its label.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        protected string status = "";
        string clicked;

        protected abstract void getGui();

        protected bool Button(string label) => label == clicked;

        protected void handleResult(IResult result)
        {
            status = result.Error ?? (result.Cancelled ? "Cancelled" : result.RawResult);
            LogView.AddLog(status);
        }

        // Host side: runs the menu with that button pressed and answers its status.
        public string Click(string label)
        {
            clicked = label;
            getGui();
            clicked = null;
            return status;
        }
    }

    public static class LogView
    {
        public static readonly List<string> Lines = new List<string>();

        public static void AddLog(string log)
        {
            Console.WriteLine(log);
            Lines.Add(log);
        }
    }
}
