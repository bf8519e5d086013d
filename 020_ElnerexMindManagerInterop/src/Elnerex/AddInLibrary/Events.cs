using System;

namespace Elnerex.AddInLibrary
{
    /// <summary>Map events an add-in can follow (a set of flags).</summary>
    [Flags]
    public enum MapEvents
    {
        None = 0,
        mmEventMapLoadAfter = 1,
        mmEventMapCloseAfter = 2,
        mmEventMapSelectionStateModifyAfter = 4,
        MapSelectionChanged = 8,
        BeforeMapClose = 16
    }

    /// <summary>Application (UI) events an add-in can follow.</summary>
    public enum UIEvents
    {
        ApplicationState,
        ApplicationIdle,
        ApplicationProperty,
        UIApplicationState = ApplicationState,
        mmEventUIEnabledStateChanged = ApplicationState
    }

    public delegate void MapEventHandler(MapEvents mapEvent, bool isBefore, IDisposable eventSource);

    public delegate void UIEventHandler(UIEvents uiEvent);

    public interface IMapEvent : IDisposable
    {
        event MapEventHandler Event;
    }

    public interface IUIEvent : IDisposable
    {
        event UIEventHandler Event;
    }

    public interface IMapEventsFactory
    {
        IMapEvent BuildMapEvent(MapEvents events, bool isBefore, bool isIdle);
    }

    public interface IUIEventsFactory
    {
        IUIEvent BuildUIEvent(UIEvents uiEvent);
    }

    /// <summary>
    /// An event registration of the library: the application raises it (Raise) when the host reports the event.
    /// </summary>
    internal sealed class LibraryEvent : IMapEvent, IUIEvent
    {
        private readonly Action<LibraryEvent> m_onDispose;

        internal LibraryEvent(MapEvents mapEvents, UIEvents? uiEvent, Action<LibraryEvent> onDispose)
        {
            MapEvents = mapEvents;
            UIEvent = uiEvent;
            m_onDispose = onDispose;
        }

        internal MapEvents MapEvents { get; }
        internal UIEvents? UIEvent { get; }

        private event MapEventHandler m_mapEvent;
        private event UIEventHandler m_uiEvent;

        event MapEventHandler IMapEvent.Event { add { m_mapEvent += value; } remove { m_mapEvent -= value; } }
        event UIEventHandler IUIEvent.Event { add { m_uiEvent += value; } remove { m_uiEvent -= value; } }

        internal void RaiseMap(MapEvents mapEvent, bool isBefore, IDisposable source)
        {
            if ((MapEvents & mapEvent) != 0)
                m_mapEvent?.Invoke(mapEvent, isBefore, source);
        }

        internal void RaiseUI(UIEvents uiEvent)
        {
            if (UIEvent == uiEvent)
                m_uiEvent?.Invoke(uiEvent);
        }

        public void Dispose()
        {
            m_onDispose?.Invoke(this);
        }
    }
}
