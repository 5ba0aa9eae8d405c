/*
 * The example host: plays the Unity player's part for one scenario file (see README "Scenarios").
 * It seeds PlayerPrefs, names the web root, gives the game-server stand-in its rules, loads the
 * first scene from scenes.json and runs the steps, one frame after each.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Sfs2X;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        static Program()
        {
            System.Reflection.Assembly.Load("Game");
            Engine.FrameStarted += () => SmartFox.AdvanceTime(Engine.FixedDeltaTime);
        }

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- example/<scenario>.json");
                return 2;
            }
            Run(args[0]);
            return 0;
        }

        public static void Run(string scenarioPath)
        {
            Run(File.ReadAllText(scenarioPath), Path.GetDirectoryName(Path.GetFullPath(scenarioPath)));
        }

        // Runs a scenario given as JSON text; its web root is taken relative to dir.
        public static void Run(string scenario, string dir)
        {
            JsonElement s = JsonDocument.Parse(scenario).RootElement;
            Engine.Reset();
            GameServer.Reset();
            Engine.SceneTable = JsonSerializer.Deserialize<Dictionary<string, List<SceneObjectSpec>>>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "scenes.json")),
                new JsonSerializerOptions { IncludeFields = true });
            if (s.TryGetProperty("prefs", out JsonElement prefs))
                foreach (JsonProperty p in prefs.EnumerateObject())
                    if (p.Value.ValueKind == JsonValueKind.Number) PlayerPrefs.SetInt(p.Name, p.Value.GetInt32());
                    else PlayerPrefs.SetString(p.Name, p.Value.GetString());
            if (s.TryGetProperty("webRoot", out JsonElement web)) Engine.WebRoot = Path.Combine(dir, web.GetString());
            Application.version = s.TryGetProperty("version", out JsonElement version) ? version.GetString() : "1.0.0";
            if (s.TryGetProperty("facebookToken", out JsonElement token))
                Facebook.Unity.FB.StandInToken = token.ValueKind == JsonValueKind.String ? token.GetString() : null;
            if (s.TryGetProperty("server", out JsonElement rules)) GameServer.LoadRules(rules.GetRawText());
            Engine.LoadScene(s.GetProperty("scene").GetString());
            Engine.Frame();
            if (s.TryGetProperty("steps", out JsonElement steps))
                foreach (JsonElement step in steps.EnumerateArray())
                {
                    Step(step);
                    Engine.Frame();
                }
        }

        static void Step(JsonElement step)
        {
            if (step.TryGetProperty("wait", out JsonElement wait))
                Engine.RunFor(wait.GetSingle());
            else if (step.TryGetProperty("type", out JsonElement text))
                Find(step).GetComponent<InputField>().text = text.GetString();
            else if (step.TryGetProperty("call", out JsonElement call))
                Call(step, call.GetString());
            else if (step.TryGetProperty("pointer", out JsonElement pointer))
                Pointer(Find(step), pointer.GetString(), step);
            else if (step.TryGetProperty("push", out JsonElement events))
                GameServer.Push(GameServer.LastClient, events.GetRawText());
            else if (step.TryGetProperty("click", out JsonElement label))
                Engine.ClickGui(label.GetString());
        }

        static GameObject Find(JsonElement step)
        {
            string path = step.GetProperty("path").GetString();
            GameObject go = Engine.FindPath(path);
            if (go == null) throw new InvalidOperationException("no object at " + path);
            return go;
        }

        // "call": "Script.Method" on the object at "path", with "args" converted to the parameter types.
        static void Call(JsonElement step, string target)
        {
            string[] parts = target.Split('.');
            Component script = Find(step).GetComponent(Engine.ResolveType(parts[0]));
            JsonElement[] args = step.TryGetProperty("args", out JsonElement a) ? a.EnumerateArray().ToArray() : new JsonElement[0];
            MethodInfo method = script.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                .First(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
            object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            object result = method.Invoke(method.IsStatic ? null : script, values);
            if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)script).StartCoroutine(routine);
        }

        static object Convert(JsonElement value, Type type)
        {
            if (type == typeof(Sfs2X.Entities.Data.ISFSObject) || type == typeof(Sfs2X.Entities.Data.SFSObject))
                return Sfs2X.Entities.Data.SFSObject.NewFromJsonData(value.GetRawText());
            return JsonSerializer.Deserialize(value.GetRawText(), type, new JsonSerializerOptions { IncludeFields = true });
        }

        // "pointer": "down" | "drag" | "up" on the object at "path"; a drag moves the pointer to "position"; "up"
        // also releases the mouse button (Input.GetMouseButtonUp in the next frame).
        static void Pointer(GameObject go, string action, JsonElement step)
        {
            if (step.TryGetProperty("position", out JsonElement p))
                Input.mousePosition = new Vector3(p[0].GetSingle(), p[1].GetSingle(), 0);
            PointerEventData data = new PointerEventData { position = Input.mousePosition, pointerCurrentRaycast = new RaycastResult { gameObject = go } };
            if (action == "down") foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            if (action == "drag") foreach (IDragHandler h in go.GetComponents<IDragHandler>()) h.OnDrag(data);
            if (action == "up") { Engine.MouseUp(); foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data); }
            if (action == "click") foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        }
    }
}
