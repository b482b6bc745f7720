// The host: does Unity's part for the app. It composes the scenes in code (what a scene file
// holds), opens the first one, and reads the user's actions from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BusAR.Host
{
    public static class Program
    {
        public static void Main()
        {
            // Each scene's build index is its place in these Add calls. This order decides which
            // scene LoadScene(0) opens and which index each name maps to.
            Add("BusAR-2-MainMenu", () => { Script<MainMenuHandler>(); Script<NavigationHandler>(); });
            Add("BusAR-6-Loading", () => { Script<spinner>(); Script<LoadingHandler>(); });
            Add("BusAR-3-SignIn", () => { Script<SignInHandler>(); Script<NavigationHandler>(); });
            Add("BusAR-5-ResetPassword", () => { Script<ResetPassword>(); Script<NavigationHandler>(); });
            Add("BusAR-2-Saved", () => { Script<SavedInspections>(); Script<NavigationHandler>(); });
            Add("BusAR-4-BusInspection", ComposeInspection);
            Add("BusAR-1-Menu", () => { Script<MainMenu>(); Script<MainMenuHandler>(); Script<NavigationHandler>(); });

            // LoadScene only records index 0 (BusAR-2-MainMenu). The frame after it lets that load
            // take effect before the first action is read.
            SceneManager.LoadScene(0);
            Engine.Frame();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped, so an action script can carry
                // its own notes. Each remaining line is echoed with "> " so the output shows which
                // action produced it.
                if (line == "" || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                Engine.Run(() => Act(line));
                // One frame after each action lets a scene load that the action asked for take
                // effect before the next line is read.
                Engine.Frame();
            }
        }

        static void Add(string name, Action compose)
        {
            SceneManager.buildScenes.Add(new KeyValuePair<string, Action>(name, compose));
        }

        /// <summary>A script on an object of its own name, each unset public UI field given an object named after the field.</summary>
        static T Script<T>() where T : MonoBehaviour
        {
            T script = new GameObject(typeof(T).Name).AddComponent<T>();
            // Only public instance fields still null after AddComponent are filled. For a Toggle
            // field tgOK, for example, an object named tgOK with a Toggle is created and assigned.
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(script) != null) continue;
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(script, new GameObject(f.Name));
                // The app's own scripts (no namespace) are wired by hand.
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Namespace != null)
                    f.SetValue(script, new GameObject(f.Name).AddComponent(f.FieldType));
            }
            return script;
        }

        static void ComposeInspection()
        {
            GameObject text = new GameObject("TextMeshPro Text");
            TextMeshProUGUI tmp = text.AddComponent<TextMeshProUGUI>();
            TMP_TextSelector_C selector = text.AddComponent<TMP_TextSelector_C>();
            MainHandler main = Script<MainHandler>();
            // Replaces whatever component Script gave this field, so that MainHandler and the
            // selector work on the same text object.
            main.Question_TMP_text = tmp;
            main.textSelector = selector;
            selector.mhandler = main;
            // This must follow Script<MainHandler>(). The selector takes the objects that Script
            // created for MainHandler's fields, so both scripts act on the same dropdown, pop-up
            // and item text.
            selector.multiDropdown = main.multiDropdown;
            selector.itemPopUp = main.itemPopUp;
            selector.TMP_itemText = main.TMP_itemText;
            // Each answer toggle's object is renamed from its field name to the mark given here.
            main.tgOK.name = "/";
            main.tgNR.name = "X";
            main.tgOS.name = "O";
            main.tgNA.name = "NA";
            foreach (Toggle t in new[] { main.tgOK, main.tgNR, main.tgOS, main.tgNA }) t.group = main.theToggleGroup;
            Script<NavigationHandler>();
        }

        static Type AppType(string name)
        {
            // Types are searched by simple name, only in the assembly holding Program. If two
            // types share a name, the first one GetTypes lists wins.
            Type type = typeof(Program).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);
            if (type == null) throw new ArgumentException("No script named " + name);
            return type;
        }

        static object ActiveScript(Type type)
        {
            // The tap action passes an interface type here. When nothing matches, the exception
            // names the active scene.
            object script = UnityEngine.Object.FindObjectOfType(type);
            if (script == null) throw new ArgumentException("No " + type.Name + " in scene " + SceneManager.GetActiveScene().name);
            return script;
        }

        /// <summary>The object named by "Script.field": static, or on the active scene's script.</summary>
        static object Field(string name)
        {
            // For "MainHandler.tgOK" the parts are MainHandler and tgOK. Only the first two parts
            // are used, and a name without a dot throws IndexOutOfRangeException.
            string[] parts = name.Split('.');
            FieldInfo f = AppType(parts[0]).GetField(parts[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            if (f == null) throw new ArgumentException("No field " + name);
            // Static fields are read without an instance. Instance fields are read from the live
            // script of the declaring type, so a field inherited from a base script looks for that
            // base type in the scene.
            return f.GetValue(f.IsStatic ? null : ActiveScript(f.DeclaringType));
        }

        static void Act(string line)
        {
            // A line splits into at most three words, and the third keeps its inner spaces: "set
            // Script.field a b" sets "a b". Repeated spaces between the first words are dropped.
            string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 2 ? words[2] : null;
            switch (words[0])
            {
                // A set with no value sets the empty string.
                case "set": Set(Field(words[1]), arg ?? ""); break;
                // With no third word, press calls a parameterless method. With a third word, it
                // calls a method with one parameter and passes the text.
                case "press": Press(words[1], arg); break;
                case "tap":
                    // x is the number plus 0.5, the middle of that character's span in the
                    // one-line TMP layout: "tap 3" gives x 3.5, inside character 3. The click goes
                    // to the first IPointerClickHandler that ActiveScript finds.
                    Input.mousePosition = new Vector3(int.Parse(words[1]) + 0.5f, 0, 0);
                    ((IPointerClickHandler)ActiveScript(typeof(IPointerClickHandler))).OnPointerClick(new PointerEventData());
                    break;
                case "swipe": SimpleGesture.Swipe(words[1]); break;
                case "wait":
                    // Runs frames until their summed FrameTime reaches the given seconds. "wait 0"
                    // runs no frame, and float.Parse is repeated on each pass.
                    for (float t = 0; t < float.Parse(words[1]); t += Engine.FrameTime) Engine.Frame();
                    break;
                case "show":
                    // "show" on its own prints the active scene's name.
                    Console.WriteLine(words.Length > 1 ? Show(Field(words[1])) : SceneManager.GetActiveScene().name);
                    break;
                default: throw new ArgumentException("Unknown action: " + words[0]);
            }
        }

        static void Set(object target, string value)
        {
            // The setter is chosen by the target's runtime type. A toggle is on only for "on" or
            // "true"; any other word turns it off. A dropdown takes an option index. A
            // multi-select takes "0,2" as [0, 2] and an empty value as no choices. Any other
            // target, TMP text included, throws.
            if (target is InputField) ((InputField)target).text = value;
            else if (target is Text) ((Text)target).text = value;
            else if (target is Toggle) ((Toggle)target).isOn = value == "on" || value == "true";
            else if (target is Dropdown) ((Dropdown)target).value = int.Parse(value);
            else if (target is Occult.UI.MultiSelectDropdown)
                ((Occult.UI.MultiSelectDropdown)target).value = value.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
            else throw new ArgumentException("Cannot set " + target);
        }

        static void Press(string name, string arg)
        {
            string[] parts = name.Split('.');
            Type type = AppType(parts[0]);
            // Picks the first public instance method of that name whose parameter count matches: 0
            // without an argument, 1 with one.
            MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == parts[1] && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) throw new ArgumentException("No button for " + name);
            m.Invoke(ActiveScript(type), arg == null ? null : new object[] { arg });
        }

        static string Show(object target)
        {
            if (target is InputField) return ((InputField)target).text;
            if (target is Text) return ((Text)target).text;
            if (target is TMP_Text) return ShowTmp((TMP_Text)target);
            if (target is GameObject) return ((GameObject)target).activeSelf ? "active" : "inactive";
            if (target is Canvas) return "sortingOrder " + ((Canvas)target).sortingOrder;
            if (target is Toggle) return ((Toggle)target).isOn ? "on" : "off";
            if (target is Button) return ((Button)target).colors.normalColor.ToString();
            if (target is Dropdown)
            {
                Dropdown d = (Dropdown)target;
                // A dropdown with options A and B and value 1 shows "[A | B] value 1".
                return "[" + string.Join(" | ", d.options.Select(o => o.text)) + "] value " + d.value;
            }
            if (target is Occult.UI.MultiSelectDropdown) return string.Join(",", ((Occult.UI.MultiSelectDropdown)target).value);
            // Anything else falls back to ToString; null shows as "null".
            return target == null ? "null" : target.ToString();
        }

        /// <summary>The shown text, red characters in [brackets], then where each link starts.</summary>
        static string ShowTmp(TMP_Text text)
        {
            StringBuilder s = new StringBuilder();
            bool red = false;
            TMP_TextInfo info = text.textInfo;
            for (int i = 0; i < info.characterInfo.Length; i++)
            {
                // Each character's colour is read from its first vertex in mesh 0. Only exact
                // 255,0,0 counts as red, and alpha is ignored. For "abc" with only b red, the
                // result is "a[b]c".
                Color32 c = info.meshInfo[0].colors32[info.characterInfo[i].vertexIndex];
                bool isRed = c.r == 255 && c.g == 0 && c.b == 0;
                if (isRed != red) s.Append(isRed ? "[" : "]");
                red = isRed;
                s.Append(info.characterInfo[i].character);
            }
            // Closes the bracket when the text ends on a red character.
            if (red) s.Append("]");
            if (info.linkCount > 0)
                s.Append(Environment.NewLine + "links: " + string.Join(", ", info.linkInfo.Take(info.linkCount).Select(l => l.linkTextfirstCharacterIndex + " " + l.GetLinkText())));
            return s.ToString();
        }
    }
}
