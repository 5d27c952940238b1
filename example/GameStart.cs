// The start's engine side: boots the scene, then plays typed commands as the player's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class GameStart
{
    /// <summary>
    /// Set once Stick has sent a pointer-down to the joystick and cleared when it sends the
    /// matching pointer-up, so a press starts once and a release is sent only while pressed; Boot
    /// clears it for each fresh start.
    /// </summary>
    static bool stickDown;
    /// <summary>
    /// The last point sent to the joystick, so each Drag carries the move from the previous stick
    /// command; it means something only while stickDown is set.
    /// </summary>
    static Vector2 stickPos;

    /// <summary>
    /// Set by the "quit" command and cleared by Boot; nothing in this class reads it.
    /// </summary>
    public static bool Quitting { get; private set; }

    // A fresh start: engine state, saved data from dataDir, the game server up (or down), "MenuScene" loaded.
    public static void Boot(string dataDir, RuntimePlatform? platform = null, bool serverDown = false)
    {
        EngineHost.Reset(dataDir);
        PhotonStandIn.Reset();
        // Set after PhotonStandIn.Reset so that this boot's connection attempt is the one that
        // fails.
        if (serverDown) PhotonStandIn.FailConnection = DisconnectCause.ExceptionOnConnect;
        if (platform.HasValue) EngineHost.Platform = platform.Value;
        // Cleared so the menu scene comes up as a fresh start and not as a restart that
        // GameController.Start would turn into a game.
        GameController.restartType = RestartType.kNone;
        stickDown = false;
        Quitting = false;
        // Must run before any scene is built: MenuScene.Build and SkinData load their prefabs and
        // the player through Resources.Load.
        MenuScene.RegisterResources();
        EngineHost.RegisterScene("FirstScene", MenuScene.BuildFirst);
        // FirstScene is loaded and stepped one frame before MenuScene, so the objects BuildFirst
        // makes exist before the menu scene replaces it.
        EngineHost.LoadScene("FirstScene");
        EngineHost.Step();
        EngineHost.RegisterScene("MenuScene", MenuScene.Build);
        EngineHost.LoadScene("MenuScene");
        // One second of frames lets the menu settle before the first command.
        EngineHost.Run(1f);
    }

    // Runs one command line, then a few frames; returns what it printed.
    public static string Do(string line)
    {
        // At most three words: the command, a first argument and the rest kept whole, so "type
        // NameField Big Red" types "Big Red" into NameField.
        string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        // A blank line prints nothing and runs no frames.
        if (w.Length == 0) return "";
        string cmd = w[0].ToLowerInvariant(), arg = w.Length > 1 ? w[1] : "", rest = w.Length > 2 ? w[2] : "";
        // Each shown Text's string before the command, keyed by component, so only texts that are
        // new or changed afterwards are reported.
        Dictionary<Text, string> before = Texts().ToDictionary(t => t, t => t.text);
        string said;
        switch (cmd)
        {
            case "click": said = Click(arg, rest); break;
            case "toggle": said = SwitchOn(arg); break;
            case "type": said = Type(arg, rest); break;
            // Num throws a FormatException on words that are not numbers, and the exception leaves
            // Do.
            case "stick": said = Stick(Num(arg), Num(rest)); break;
            case "hold": case "release": said = Hold(arg, cmd == "hold"); break;
            case "drag":
                // The left mouse button held and moved by DX, DY for one frame, then let go.
                EngineHost.SetMouse(true, Num(arg), Num(rest));
                // Exactly one frame sees the button held at the moved position before it is let
                // go.
                EngineHost.Step();
                EngineHost.SetMouse(false, 0, 0);
                said = "dragged " + arg + " " + rest;
                break;
            case "pinch":
                // Two touches 1000 px apart that move D px further apart (or closer) for one frame.
                float d = Num(arg);
                // Each touch's previous position is position minus delta, so it is always 100 and
                // 1100. With D = 20 the touches move to 90 and 1110, which is 1020 px apart. A
                // negative D brings them closer.
                EngineHost.SetTouches(new Touch { position = new Vector2(100 - d / 2, 100), deltaPosition = new Vector2(-d / 2, 0), phase = TouchPhase.Moved },
                    new Touch { position = new Vector2(1100 + d / 2, 100), deltaPosition = new Vector2(d / 2, 0), phase = TouchPhase.Moved });
                EngineHost.Step();
                // Called with no touches so the pinch does not carry into later frames.
                EngineHost.SetTouches();
                said = "pinched " + arg;
                break;
            case "key":
                // The key name is matched case-insensitively, so "space" gives KeyCode.Space; an
                // unknown name makes Enum.Parse throw.
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                said = "pressed key " + arg;
                break;
            case "wait":
                EngineHost.Run(Num(arg));
                said = "waited " + arg + " s";
                break;
            case "pause": case "resume":
                EngineHost.ApplicationPause(cmd == "pause");
                said = cmd == "pause" ? "application paused" : "application resumed";
                break;
            // screen, quit and unknown commands return at once: no frames run and no changes are
            // reported.
            case "screen": return Screen();
            case "quit": Quitting = true; return "bye";
            default: return "unknown command: " + cmd + " (click, toggle, type, stick, hold, release, drag, pinch, key, wait, screen, pause, resume, quit)";
        }
        // A tenth of a second of frames lets handlers and UI updates show before the texts are
        // compared.
        EngineHost.Run(0.1f);
        // What changed on screen: new or rewritten texts.
        foreach (Text t in Texts())
        {
            string old;
            // Empty texts are skipped, and a text that disappeared is not mentioned.
            if (t.text != "" && (!before.TryGetValue(t, out old) || old != t.text)) said += "\n  " + Line(t.name, t.text);
        }
        return said;
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same whatever the machine's locale.
    /// </summary>
    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Keeps each entry on one line: "Score" with "10\nbest 20\n" gives "Score: 10 / best 20".
    /// </summary>
    static string Line(string name, object value) { return Bare(name) + ": " + value.ToString().TrimEnd().Replace("\n", " / "); }

    /// <summary>
    /// "BattleButton(Clone)" becomes "BattleButton", so instantiated copies are named like their
    /// prefab.
    /// </summary>
    static string Bare(string name) { return name.Replace("(Clone)", ""); }

    /// <summary>
    /// Unity's bool conversion is false for a null or destroyed component, and activeInHierarchy
    /// also needs every parent active.
    /// </summary>
    static bool Shown(Component c) { return c && c.gameObject.activeInHierarchy; }

    static IEnumerable<Text> Texts() { return EngineHost.FindAll<Text>(false).Where(Shown); }

    // The active component named NAME (the n-th one for "NAME n"; clones match without "(Clone)").
    static T Find<T>(string name, string nth = "", bool includeHidden = false) where T : Component
    {
        int n;
        // Names are compared case-insensitively after Bare. Inactive objects count only when
        // includeHidden is set.
        List<T> all = EngineHost.FindAll<T>(includeHidden).Where(c => includeHidden || Shown(c))
            .Where(c => string.Equals(Bare(c.name), name, StringComparison.OrdinalIgnoreCase)).ToList();
        // nth is 1-based: "2" picks the second match, and an empty or non-numeric nth picks the
        // first. "0" or a number past the count gives null.
        int i = int.TryParse(nth, out n) ? n - 1 : 0;
        return i >= 0 && i < all.Count ? all[i] : null;
    }

    static string Click(string name, string nth)
    {
        Button b = Find<Button>(name, nth);
        if (b == null) return "no active Button named " + name;
        // A false result from EngineHost.Click is reported as a button that cannot be pressed.
        return EngineHost.Click(b) ? "clicked " + name : name + " is not interactable";
    }

    static string SwitchOn(string name)
    {
        Toggle t = Find<Toggle>(name);
        if (t == null) return "no active Toggle named " + name;
        // Only switches on. In a ToggleGroup, as in the bottom bar, Unity then switches the others
        // off.
        t.isOn = true;
        return name + " is on";
    }

    static string Type(string name, string text)
    {
        InputField f = Find<InputField>(name);
        if (f != null)
        {
            f.text = text;
            // Setting text alone does not raise onEndEdit, so it is invoked here to run handlers
            // such as OnEndEditName as if the player finished typing.
            f.onEndEdit.Invoke(text);
            return "typed \"" + text + "\" in " + name;
        }
        // An InputField with the name wins over a Slider with the same name.
        Slider s = Find<Slider>(name);
        if (s == null) return "no active InputField or Slider named " + name;
        // Unity clamps the value to the slider's range and raises onValueChanged, so the reply
        // shows the clamped value.
        s.value = Num(text);
        return name + " set to " + s.value.ToString(CultureInfo.InvariantCulture);
    }

    // X, Y in -1..1 from the stick's centre, scaled by its radius; 0 0 lets go.
    static string Stick(float x, float y)
    {
        UIJoystick j = EngineHost.FindAll<UIJoystick>(false).FirstOrDefault(Shown);
        if (j == null) return "the joystick is not showing";
        // The centre is the joystick's x, y position; Build places it at (150, 150).
        Vector2 centre = new Vector2(j.transform.position.x, j.transform.position.y);
        if (x == 0 && y == 0)
        {
            // Repeating "stick 0 0" sends no second pointer-up.
            if (stickDown) EngineHost.PointerUp(j.gameObject, centre);
            stickDown = false;
            return "stick let go";
        }
        // With a radius of 50 and the centre at (150, 150), "stick 1 -0.5" aims at (200, 125).
        Vector2 p = centre + new Vector2(x, y) * j.radius;
        if (!stickDown)
        {
            // The first non-zero command presses at p and records it, so its Drag has zero delta.
            // Later commands drag on from the last point without lifting.
            EngineHost.PointerDown(j.gameObject, p);
            stickPos = p;
            stickDown = true;
        }
        EngineHost.Drag(j.gameObject, p, p - stickPos);
        stickPos = p;
        return "stick at " + x.ToString(CultureInfo.InvariantCulture) + " " + y.ToString(CultureInfo.InvariantCulture);
    }

    static string Hold(string name, bool down)
    {
        // Release also searches hidden objects, so a button hidden while held can still be let go.
        HoldButton h = Find<HoldButton>(name, "", !down);
        if (h == null) return "no " + (down ? "active " : "") + "held button named " + name;
        Vector2 at = new Vector2(h.transform.position.x, h.transform.position.y);
        // HoldButton forwards these pointer events to its onDown and onUp handlers.
        if (down) EngineHost.PointerDown(h.gameObject, at);
        else EngineHost.PointerUp(h.gameObject, at);
        return (down ? "holding " : "released ") + name;
    }

    // Every active Text as NAME: text, then fields, meters, toggles and the buttons one can press.
    public static string Screen()
    {
        List<string> lines = Texts().Where(t => t.text != "").Select(t => Line(t.name, t.text)).ToList();
        // Brackets show an empty field as "[]".
        lines.AddRange(EngineHost.FindAll<InputField>(false).Where(Shown).Select(f => Line(f.name, "[" + f.text + "]")));
        lines.AddRange(EngineHost.FindAll<Slider>(false).Where(Shown).Select(s => Line(s.name, s.value.ToString("0.00", CultureInfo.InvariantCulture))));
        // "0.##" drops trailing zeros, so 0.5 shows as "0.5" and 1 as "1".
        lines.AddRange(EngineHost.FindAll<KTSlider>(false).Where(Shown).Select(s => Line(s.name, s.CurrentValue.ToString("0.##", CultureInfo.InvariantCulture))));
        lines.AddRange(EngineHost.FindAll<UIProgressBar>(false).Where(Shown).Select(s => Line(s.name, s.fillAmount.ToString("0.00", CultureInfo.InvariantCulture))));
        List<Toggle> toggles = EngineHost.FindAll<Toggle>(false).Where(Shown).ToList();
        if (toggles.Count > 0) lines.Add("toggles: " + string.Join(", ", toggles.Select(t => Bare(t.name) + (t.isOn ? " [x]" : " [ ]"))));
        // Buttons that carry a HoldButton are left out here and listed under held buttons instead.
        List<Button> buttons = EngineHost.FindAll<Button>(false).Where(b => Shown(b) && !b.GetComponent<HoldButton>()).ToList();
        if (buttons.Count > 0) lines.Add("buttons: " + string.Join(", ", buttons.Select(b => Bare(b.name) + (b.interactable ? "" : " (disabled)"))));
        List<HoldButton> held = EngineHost.FindAll<HoldButton>(false).Where(Shown).ToList();
        if (held.Count > 0) lines.Add("held buttons: " + string.Join(", ", held.Select(h => h.name)));
        if (EngineHost.FindAll<UIJoystick>(false).Any(Shown)) lines.Add("joystick: stick X Y");
        // With no shared controller p is null, Shown(p) is false, and the player line is skipped.
        KTPlayer p = GameController.SharedController() ? GameController.SharedController().player : null;
        Camera c = Camera.main;
        if (c) lines.Add(string.Format(CultureInfo.InvariantCulture, "camera at local ({0:0.0}, {1:0.0}, {2:0.0}), angles ({3:0}, {4:0}, {5:0}), field of view {6:0.#}", c.transform.localPosition.x, c.transform.localPosition.y, c.transform.localPosition.z, c.transform.localEulerAngles.x, c.transform.localEulerAngles.y, c.transform.localEulerAngles.z, c.fieldOfView));
        if (Shown(p)) lines.Add(string.Format(CultureInfo.InvariantCulture, "player at ({0:0.0}, {1:0.0}, {2:0.0}) facing {3:0} deg, {4}, wearing {5}", p.transform.position.x, p.transform.position.y, p.transform.position.z, p.transform.eulerAngles.y, p.State,
            string.Join(", ", p.meshRenderers.Select(r => r.sharedMaterial.mainTexture).Where(t => t).Select(t => t.name).Concat(p.tatoos.Where(t => t.activeSelf).Select(t => t.name)))));
        return string.Join("\n", lines);
    }
}
