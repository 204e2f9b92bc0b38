using System.Collections.Generic;
using UnityEngine;

namespace RalbeVex.Private
{
    /// <summary>
    /// Receives the native dialogs' results (the Java side sends "callbackId|statusCode" to the
    /// object named unityReceiver) and runs the action registered for that id once.
    /// </summary>
    public class AY_DialogHelper : MonoBehaviour
    {
        public const string unityReceiver = "AY_DialogHelper";

        private static Dictionary<string, System.Action<int>> actions = new Dictionary<string, System.Action<int>>();
        private static AY_DialogHelper instance;

        public static void AddAction(string callbackId, System.Action<int> action)
        {
            if (instance == null)
            {
                GameObject go = new GameObject(unityReceiver);
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AY_DialogHelper>();
            }
            actions[callbackId] = action;
        }

        private void OnDialogResult(string message)
        {
            string[] parts = message.Split('|');
            System.Action<int> action;
            if (parts.Length < 2 || !actions.TryGetValue(parts[0], out action))
            {
                return;
            }
            actions.Remove(parts[0]);
            int statusCode;
            int.TryParse(parts[1], out statusCode);
            action(statusCode);
        }
    }
}
