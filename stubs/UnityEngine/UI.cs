// Stand-in for the Unity engine: events, the UI components the scripts use, pointer handlers and
// web requests (handed on to HttpClient).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToList())
            {
                try
                {
                    call(arg0);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class UnityEvent
    {
        readonly UnityEvent<object> calls = new UnityEvent<object>();
        public void AddListener(UnityAction call) => calls.AddListener(_ => call());
        public void Invoke() => calls.Invoke(null);
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public UnityEvent onClick { get; private set; } = new UnityEvent();

        internal override Component Copy()
        {
            Button copy = (Button)base.Copy();
            copy.onClick = new UnityEvent();
            return copy;
        }
    }

    public class InputField : Component
    {
        string content = "";
        public UnityEvent<string> onValueChanged { get; private set; } = new UnityEvent<string>();

        /// <summary>Null is kept as ""; a change fires onValueChanged.</summary>
        public string text
        {
            get => content;
            set
            {
                if (content == (value ?? "")) return;
                content = value ?? "";
                onValueChanged.Invoke(content);
            }
        }

        internal override Component Copy()
        {
            InputField copy = (InputField)base.Copy();
            copy.onValueChanged = new UnityEvent<string>();
            return copy;
        }
    }

    public class Toggle : Component
    {
        /// <summary>
        /// Setting isOn here only stores the flag and raises nothing, unlike Unity's Toggle, which
        /// invokes its onValueChanged event when the value changes.
        /// </summary>
        public bool isOn { get; set; }
    }

    public class Scrollbar : Component
    {
        /// <summary>
        /// Any float is stored as given, unlike Unity's Scrollbar, which clamps value to the range
        /// 0 to 1.
        /// </summary>
        public float value { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal Task<string> task;
        public string text => task.IsCompletedSuccessfully ? task.Result : null;
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly string url;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isDone => downloadHandler.task?.IsCompleted ?? false;

        UnityWebRequest(string url) => this.url = url;
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);
        /// <summary>
        /// Returns nothing here, unlike Unity, where SendWebRequest returns an async operation that
        /// a coroutine can yield on.
        /// </summary>
        public void SendWebRequest() => downloadHandler.task = client.GetStringAsync(url);
        // Nothing to release here: the shared HttpClient holds the connections.
        public void Dispose() { }
    }
}
