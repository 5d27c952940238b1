// Stand-in for Unity's engine runtime, host side: registers scenes and resources, steps frames, sets input and platform, dispatches UI events.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class EngineHost
{
    public static float FrameTime { get; set; } = 1f / 30;
    public static RuntimePlatform Platform { get { return Application.plat; } set { Application.plat = value; } }
    public static bool QuitRequested => Application.quitRequested;
    // Exceptions the engine caught from game code (messages, Invoke, coroutines, UI dispatch); each is also logged.
    public static readonly List<Exception> Exceptions = new List<Exception>();
    public static event Action<string> OnLog;
    internal static void Write(string line) { Console.WriteLine(line); OnLog?.Invoke(line); }

    public static void Reset(string dataPath)
    {
        EngineCore.Reset();
        Time.Reset(); Input.Clear(); UnityEngine.Random.Reset();
        Application.plat = Application.DesktopPlatform; Application.quitRequested = false;
        Application.dataDir = Path.GetFullPath(dataPath);
        Directory.CreateDirectory(Application.dataDir);
        PlayerPrefs.Load();
        FrameTime = 1f / 30;
        Exceptions.Clear();
    }
    public static void RegisterScene(string name, Action build) { EngineCore.scenes[name] = build; }
    public static void LoadScene(string name) { EngineCore.LoadSceneNow(name); }
    public static void Build(Action build) { EngineCore.Build(build); }
    public static void RegisterResource(string path, UnityEngine.Object asset) { Resources.Register(path, asset); }
    public static void Step() { EngineCore.Step(FrameTime); }
    public static void Run(float seconds) { for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3); n > 0; n--) Step(); }

    public static void PressKey(KeyCode key) { Input.down.Add(key); }
    public static void SetMouse(bool button0Held, float axisX, float axisY)
    {
        Input.mouse0 = button0Held; Input.mouseX = axisX; Input.mouseY = axisY;
    }
    public static void SetTouches(params Touch[] touches) { Input.touchList = touches ?? new Touch[0]; }

    public static bool Click(Button b)
    {
        if (b == null || !b.IsActive() || !b.IsInteractable()) return false;
        try { b.onClick.Invoke(); } catch (Exception e) { EngineCore.Report(e); }
        return true;
    }
    public static void PointerDown(GameObject go, Vector2 pos) { Dispatch<IPointerDownHandler>(go, pos, Vector2.zero, (h, d) => h.OnPointerDown(d)); }
    public static void PointerUp(GameObject go, Vector2 pos) { Dispatch<IPointerUpHandler>(go, pos, Vector2.zero, (h, d) => h.OnPointerUp(d)); }
    public static void Drag(GameObject go, Vector2 pos, Vector2 delta) { Dispatch<IDragHandler>(go, pos, delta, (h, d) => h.OnDrag(d)); }
    /// <summary>
    /// Only the handlers on go itself run. Unity's event system instead walks up the parents to the
    /// first object that has a handler.
    /// </summary>
    static void Dispatch<T>(GameObject go, Vector2 pos, Vector2 delta, Action<T, PointerEventData> call)
    {
        if (go == null || !go.activeInHierarchy) return;
        PointerEventData d = new PointerEventData(EventSystem.current) { position = pos, delta = delta };
        foreach (Component c in go.GetComponents<Component>())
            if (c is T h && !(c is Behaviour b && !b.isActiveAndEnabled))
                try { call(h, d); } catch (Exception e) { EngineCore.Report(e); }
    }

    public static void ApplicationPause(bool paused)
    {
        foreach (MonoBehaviour m in FindAll<MonoBehaviour>(false)) if (m.awoken) EngineCore.Message(m, "OnApplicationPause", paused);
    }
    public static List<T> FindAll<T>(bool includeInactive) where T : Component
    {
        List<T> l = new List<T>();
        foreach (UnityEngine.Object o in EngineCore.Find(typeof(T), includeInactive)) l.Add((T)o);
        return l;
    }
    public static void Bind(UnityEvent e, UnityAction a) { e.persistent.Add(a); }
    public static void Bind<T>(UnityEvent<T> e, UnityAction<T> a) { e.persistent.Add(a); }
}
