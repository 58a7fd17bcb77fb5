// Stand-in of the game's Android Java plug-in (package com.obveza.unityplugin): one class per Java
// class, with the static methods the game calls through AndroidJavaClass. Each call is recorded
// for the host's log. Device id and country come from the DEVICE_ID and DEVICE_COUNTRY settings;
// dialogs are kept open until the host presses one of their buttons; ads and analytics are only
// recorded, as no such service runs here.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace com.obveza.unityplugin
{
    internal static class Plugin
    {
        internal static void Record(string className, string method, params object[] args)
        {
            Engine.Record(string.Format(CultureInfo.InvariantCulture, "com.obveza.unityplugin.{0}.{1}({2})", className, method, string.Join(", ", args)));
        }
    }

    public static class UserDataManager
    {
        public static string getDeviceID()
        {
            Plugin.Record("UserDataManager", "getDeviceID");
            return Environment.GetEnvironmentVariable("DEVICE_ID") ?? Environment.MachineName;
        }

        public static string getCountry()
        {
            Plugin.Record("UserDataManager", "getCountry");
            return Environment.GetEnvironmentVariable("DEVICE_COUNTRY") ?? RegionInfo.CurrentRegion.TwoLetterISORegionName.ToLowerInvariant();
        }
    }

    public static class DialogManager
    {
        public class Dialog
        {
            public string title, text, icon, parameter;

            /// <summary>Per button (positive, neutral, negative): its text, the object told and the method sent.</summary>
            public Dictionary<string, string[]> buttons = new Dictionary<string, string[]>();
        }

        /// <summary>The open dialogs, the newest last.</summary>
        public static readonly List<Dialog> Dialogs = new List<Dialog>();

        public static void openDialog(string title, string text,
                                      string positiveText, string positiveGameObject, string positiveMethod,
                                      string neutralText, string neutralGameObject, string neutralMethod,
                                      string negativeText, string negativeGameObject, string negativeMethod,
                                      string icon, string parameter)
        {
            Plugin.Record("DialogManager", "openDialog", title, text, positiveText, neutralText, negativeText, icon, parameter);
            Dialog dialog = new Dialog { title = title, text = text, icon = icon, parameter = parameter };
            dialog.buttons["positive"] = new[] { positiveText, positiveGameObject, positiveMethod };
            dialog.buttons["neutral"] = new[] { neutralText, neutralGameObject, neutralMethod };
            dialog.buttons["negative"] = new[] { negativeText, negativeGameObject, negativeMethod };
            Dialogs.Add(dialog);
        }

        public static void closeDialog()
        {
            Plugin.Record("DialogManager", "closeDialog");
            if (Dialogs.Count > 0)
            {
                Dialogs.RemoveAt(Dialogs.Count - 1);
            }
        }

        public static void closeAllDialog()
        {
            Plugin.Record("DialogManager", "closeAllDialog");
            Dialogs.Clear();
        }

        /// <summary>
        /// The user presses a button of the top dialog: it closes, and the button's method is sent with
        /// the dialog's parameter to the object named for it, as UnitySendMessage does. False when there
        /// is no dialog or no such button.
        /// </summary>
        public static bool Press(string button)
        {
            string[] choice;
            if (Dialogs.Count == 0 || !Dialogs[Dialogs.Count - 1].buttons.TryGetValue(button, out choice) || string.IsNullOrEmpty(choice[0]))
            {
                return false;
            }
            Dialog dialog = Dialogs[Dialogs.Count - 1];
            Dialogs.Remove(dialog);
            GameObject target = string.IsNullOrEmpty(choice[1]) ? null : GameObject.Find(choice[1]);
            if (target != null && !string.IsNullOrEmpty(choice[2]))
            {
                target.SendMessage(choice[2], dialog.parameter);
            }
            return true;
        }
    }

    public static class AndroidCommandManager
    {
        /// <summary>Finishes the activity: the application ends.</summary>
        public static void OnDestroy()
        {
            Plugin.Record("AndroidCommandManager", "OnDestroy");
            Engine.QuitRequested = true;
        }

        public static void Exit()
        {
            Plugin.Record("AndroidCommandManager", "Exit");
            Engine.QuitRequested = true;
        }

        public static void KillProcess()
        {
            Plugin.Record("AndroidCommandManager", "KillProcess");
            Engine.QuitRequested = true;
        }

        /// <summary>Moves the application to the background: it goes on running.</summary>
        public static void OnPause() { Plugin.Record("AndroidCommandManager", "OnPause"); }
    }

    public static class AnalyticsManager
    {
        public static void TrackPageView(string id, string page) { Plugin.Record("AnalyticsManager", "TrackPageView", id, page); }

        public static void TrackEvent(string id, string category, string action, string label, int value)
        {
            Plugin.Record("AnalyticsManager", "TrackEvent", id, category, action, label, value);
        }
    }

    public static class MediationAdManager
    {
        /// <summary>The banner shown: its ad id and screen rectangle (left, top, right, bottom), or null.</summary>
        public static string Banner;

        public static void Create(string id, int left, int top, int right, int bottom)
        {
            Plugin.Record("MediationAdManager", "Create", id, left, top, right, bottom);
            Banner = string.Format(CultureInfo.InvariantCulture, "{0} ({1}, {2}, {3}, {4})", id, left, top, right, bottom);
        }

        public static void Destroy()
        {
            Plugin.Record("MediationAdManager", "Destroy");
            Banner = null;
        }
    }

    public static class InterstitialAdManager
    {
        public static void AutoShowCreate(string id) { Plugin.Record("InterstitialAdManager", "AutoShowCreate", id); }
    }
}
