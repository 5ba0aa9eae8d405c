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
        /// <summary>
        /// Runs once before Program is first used: it loads the "Game" assembly by name, which
        /// throws if that assembly cannot be found, and subscribes SmartFox time to the engine's
        /// frame event.
        /// </summary>
        static Program()
        {
            System.Reflection.Assembly.Load("Game");
            // Each FrameStarted event advances SmartFox time by one Engine.FixedDeltaTime, so
            // server traffic moves in step with the frames that Run drives.
            Engine.FrameStarted += () => SmartFox.AdvanceTime(Engine.FixedDeltaTime);
        }

        /// <summary>
        /// Returns 2 when the argument count is wrong and 0 once Run finishes; any exception thrown
        /// by a scenario propagates out of Main.
        /// </summary>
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
            // The scenario's absolute folder becomes the base for "webRoot", so "web" in
            // example/login.json resolves to <full path>/example/web whatever the current
            // directory is.
            Run(File.ReadAllText(scenarioPath), Path.GetDirectoryName(Path.GetFullPath(scenarioPath)));
        }

        // Runs a scenario given as JSON text; its web root is taken relative to dir.
        public static void Run(string scenario, string dir)
        {
            // The root must be a JSON object, and "scene" is the only key it must have:
            // GetProperty throws KeyNotFoundException when it is missing.
            JsonElement s = JsonDocument.Parse(scenario).RootElement;
            // scenes.json is read from the build output folder, not the scenario's folder;
            // IncludeFields lets public fields of SceneObjectSpec be filled.
            Engine.SceneTable = JsonSerializer.Deserialize<Dictionary<string, List<SceneObjectSpec>>>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "scenes.json")),
                new JsonSerializerOptions { IncludeFields = true });
            // A number goes to SetInt, and GetInt32 throws on a value such as 1.5; any other kind
            // goes to SetString, where JSON null gives null and true, false or an object make
            // GetString throw.
            if (s.TryGetProperty("prefs", out JsonElement prefs))
                foreach (JsonProperty p in prefs.EnumerateObject())
                    if (p.Value.ValueKind == JsonValueKind.Number) PlayerPrefs.SetInt(p.Name, p.Value.GetInt32());
                    else PlayerPrefs.SetString(p.Name, p.Value.GetString());
            // If the scenario gives an absolute path, Path.Combine returns it unchanged.
            if (s.TryGetProperty("webRoot", out JsonElement web)) Engine.WebRoot = Path.Combine(dir, web.GetString());
            // The version is set on every run and falls back to "1.0.0", so a value from an
            // earlier Run in the same process does not carry over.
            Application.version = s.TryGetProperty("version", out JsonElement version) ? version.GetString() : "1.0.0";
            // Only a JSON string counts as a token; a missing key, null or a number all leave it
            // null.
            Facebook.Unity.FB.StandInToken = s.TryGetProperty("facebookToken", out JsonElement token)
                && token.ValueKind == JsonValueKind.String ? token.GetString() : null;
            Facebook.Unity.FB.StandInAppLink = s.TryGetProperty("facebookAppLink", out JsonElement link) ? link.GetString() : null;
            if (s.TryGetProperty("server", out JsonElement rules)) GameServer.LoadRules(rules.GetRawText());
            Engine.LoadScene(s.GetProperty("scene").GetString());
            // One frame runs before the first step, just as one frame follows each step.
            Engine.Frame();
            if (s.TryGetProperty("steps", out JsonElement steps))
                foreach (JsonElement step in steps.EnumerateArray())
                {
                    Step(step);
                    Engine.Frame();
                }
        }

        /// <summary>
        /// Keys are tested in this order and only the first one found acts: a step with both "wait"
        /// and "call" only waits. A step with none of them does nothing but still gets its frame.
        /// </summary>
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
            else if (step.TryGetProperty("look", out JsonElement look))
                Look(look.GetString());
            else if (step.TryGetProperty("listen", out JsonElement field))
                Listen(step, field.GetString());
            else if (step.TryGetProperty("print", out JsonElement member))
                Print(step, member.GetString());
        }

        static GameObject Find(JsonElement step)
        {
            // "path" is required here; without it GetProperty throws KeyNotFoundException.
            string path = step.GetProperty("path").GetString();
            GameObject go = Engine.FindPath(path);
            if (go == null) throw new InvalidOperationException("no object at " + path);
            return go;
        }

        // "call": "Script.Method" on the object at "path" (a class that is no script: on a new one), with
        // "args" converted to the parameter types (a SmartFox parameter takes the connected client).
        static void Call(JsonElement step, string target)
        {
            // parts[0] names the type and parts[1] names the method; any further parts are
            // ignored.
            string[] parts = target.Split('.');
            Type type = Engine.ResolveType(parts[0]);
            // GetComponent returns null when the object lacks that script, and script.GetType() on
            // the next line then throws. A type that is not a Component needs a parameterless
            // constructor and does not use "path".
            object script = typeof(Component).IsAssignableFrom(type) ? Find(step).GetComponent(type) : Activator.CreateInstance(type);
            JsonElement[] args = step.TryGetProperty("args", out JsonElement a) ? a.EnumerateArray().ToArray() : new JsonElement[0];
            // Methods are matched by name and parameter count alone, so among overloads with equal
            // counts the first one returned wins; First throws InvalidOperationException when
            // nothing matches.
            MethodInfo method = script.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                .First(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
            // Arguments are matched to parameters by position, each through Convert.
            object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            object result = method.Invoke(method.IsStatic ? null : script, values);
            // A returned IEnumerator is started as a coroutine on the script, so the script must
            // be a MonoBehaviour. Any other non-void result is printed: a Unity object by name, or
            // "null" once it is destroyed; anything else as JSON. An int 5 prints "[return]
            // Script.Method: 5".
            if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)script).StartCoroutine(routine);
            else if (method.ReturnType != typeof(void))
                Engine.Print("[return] " + target + ": " + (result is UnityEngine.Object o ? (o ? o.name : "null")
                    : JsonSerializer.Serialize(result, new JsonSerializerOptions { IncludeFields = true })));
        }

        // "look": the object at that path prints where it is and the sprite it shows, or that it is gone.
        static void Look(string path)
        {
            GameObject go = Engine.FindPath(path);
            // Unity's == null is also true for a destroyed object, so that prints "gone" as well.
            if (go == null) { Engine.Print("[look] " + path + ": gone"); return; }
            Vector3 p = go.transform.position;
            Image image = go.GetComponents<Image>().FirstOrDefault();
            SpriteRenderer sr = go.GetComponents<SpriteRenderer>().FirstOrDefault();
            // An Image's sprite takes precedence over a SpriteRenderer's when the object has both.
            Sprite sprite = image != null ? image.sprite : sr != null ? sr.sprite : null;
            // InvariantCulture with 0.## keeps the output the same across locales: (1.234, -2, 0)
            // prints "(1.23, -2, 0)".
            Engine.Print(string.Format(System.Globalization.CultureInfo.InvariantCulture, "[look] {0}: ({1:0.##}, {2:0.##}, {3:0.##}){4}",
                path, p.x, p.y, p.z, sprite ? " sprite " + sprite.name : ""));
        }

        // "listen": "Script.field" - a two-int UnityEvent of the script at "path" prints each call, as a
        // listener wired in the editor would get it.
        static void Listen(JsonElement step, string target)
        {
            string[] parts = target.Split('.');
            Component script = Find(step).GetComponent(Engine.ResolveType(parts[0]));
            // GetField finds only a public field. The cast throws InvalidCastException unless the
            // field is a UnityEvent<int, int>.
            var ev = (UnityEngine.Events.UnityEvent<int, int>)script.GetType().GetField(parts[1]).GetValue(script);
            // Each "listen" step adds another listener, so listening twice to the same field
            // prints every call twice.
            ev.AddListener((a, b) => Engine.Print("[event] " + target + " " + a + " " + b));
        }

        static object Convert(JsonElement value, Type type)
        {
            // A SmartFox parameter always gets the shared connection, whatever JSON value the step
            // gives.
            if (type == typeof(SmartFox)) return SmartFoxConnection.Connection;
            if (type == typeof(Sfs2X.Entities.Data.ISFSObject) || type == typeof(Sfs2X.Entities.Data.SFSObject))
                return Sfs2X.Entities.Data.SFSObject.NewFromJsonData(value.GetRawText());
            if (type == typeof(Sfs2X.Entities.User))
                return GameServer.MakeUser(GameServer.LastClient, value);
            // Any other type is deserialized from the raw JSON, with public fields included.
            return JsonSerializer.Deserialize(value.GetRawText(), type, new JsonSerializerOptions { IncludeFields = true });
        }

        // "print": "Script.member[.member...]" of the object at "path": one line with the value.
        static void Print(JsonElement step, string target)
        {
            string[] parts = target.Split('.');
            // The first part names the component; each later part reads one member of the value
            // before it.
            object value = Find(step).GetComponent(Engine.ResolveType(parts[0]));
            foreach (string name in parts.Skip(1))
            {
                Type t = value.GetType();
                PropertyInfo p = t.GetProperty(name);
                // A public property is tried first, then any instance field, public or not. If
                // neither exists, GetField returns null and GetValue throws; a null value midway
                // throws at GetType.
                value = p != null ? p.GetValue(value) : t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(value);
            }
            Engine.Print("[print] " + step.GetProperty("path").GetString() + " " + target + ": " + (value == null ? "null" : value));
        }

        // "pointer": "down" | "drag" | "up" on the object at "path"; a drag moves the pointer to "position"; "up"
        // also releases the mouse button (Input.GetMouseButtonUp in the next frame).
        static void Pointer(GameObject go, string action, JsonElement step)
        {
            // The new position stays in Input.mousePosition, so later pointer steps without
            // "position" reuse it.
            if (step.TryGetProperty("position", out JsonElement p))
                Input.mousePosition = new Vector3(p[0].GetSingle(), p[1].GetSingle(), 0);
            // New event data is built for each step, so no press or drag state carries from one
            // step to the next.
            PointerEventData data = new PointerEventData { position = Input.mousePosition, pointerCurrentRaycast = new RaycastResult { gameObject = go } };
            // Only handlers on the object itself are called, not those on its parents; an unknown
            // action only updates the position.
            if (action == "down") foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            if (action == "drag") foreach (IDragHandler h in go.GetComponents<IDragHandler>()) h.OnDrag(data);
            // The mouse button is released before the up handlers run.
            if (action == "up") { Engine.MouseUp(); foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data); }
            if (action == "click") foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        }
    }
}
