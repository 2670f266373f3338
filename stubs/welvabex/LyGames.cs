// Stand-in for the games SDK's C# layer: toasts print, and each promotion slot offers an app whose
// icon is the placeholder promote.png beside this file.
using System;
using System.IO;
using UnityEngine;

namespace welvabex
{
    public static class LyGames
    {
        public static void showToast(string message)
        {
            Debug.Log("Toast: " + message);
        }

        public static IPromoteAppData fetchPromoteAppData(string position)
        {
            return new PromoteAppData(position);
        }

        class PromoteAppData : IPromoteAppData
        {
            readonly string position;

            public PromoteAppData(string position)
            {
                this.position = position;
            }

            public string getTitle() { return "App " + position; }
            public string getDesc() { return ""; }
            public string getPosition() { return position; }
            public string getIconUrl() { return getIconPath(); }
            public string getIconPath() { return "file://" + Path.Combine(AppContext.BaseDirectory, "promote.png"); }

            public bool open()
            {
                Debug.Log("Open promoted app " + position);
                return true;
            }
        }
    }
}
