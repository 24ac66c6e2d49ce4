/*
 * Holds process-wide static events that other code subscribes to with += and -= and fires through
 * the matching On methods. Each of the five events keeps its handler list in a private static
 * delegate field. The custom add and remove accessors replace that field with an atomic
 * compare-and-retry loop, so subscriptions made from several threads at once do not overwrite each
 * other. Each On method wraps its parameters in the matching event-args object and invokes the
 * current list synchronously on the caller's thread, with null as sender because there is no
 * instance. With no subscriber, an On call does nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace PRILALIO.Events
{
    /// <summary>
    /// All members are static, so every subscriber in the process shares one handler list per
    /// event, and a handler stays referenced until its owner removes it.
    /// </summary>
    public class PRILALIOEvents
    {
        /// <summary>
        /// Handles events for the channels
        /// </summary>
        private static EventHandler<ChannelFailedEventArgs> _ChannelFailed;
        /// <summary>
        /// Event raised when a channel fails or recovers.
        /// </summary>
        public static event EventHandler<ChannelFailedEventArgs> ChannelFailed
        {
            add
            {
                // Snapshot of the current list; the loop builds the new list from this snapshot
                // and retries if another thread changed the field in the meantime.
                EventHandler<ChannelFailedEventArgs> handler = _ChannelFailed;
                EventHandler<ChannelFailedEventArgs> assumed;

                do
                {
                    assumed = handler;
                    // Delegate.Combine returns a new multicast delegate and leaves the snapshot
                    // untouched; combining with a null snapshot yields value itself, so the first
                    // subscriber needs no special case.
                    EventHandler<ChannelFailedEventArgs> value2 = (EventHandler<ChannelFailedEventArgs>)Delegate.Combine(assumed, value);
                    // Stores value2 only if the field still equals assumed, and returns what the
                    // field held before the call. If that differs from assumed, another thread won
                    // the race and the loop recombines from the newer list. Example: A snapshots
                    // list L, B stores L+b, A's exchange returns L+b, so A retries and stores
                    // L+b+a.
                    handler = Interlocked.CompareExchange<EventHandler<ChannelFailedEventArgs>>(ref _ChannelFailed, value2, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                EventHandler<ChannelFailedEventArgs> handler = _ChannelFailed;
                EventHandler<ChannelFailedEventArgs> assumed;

                do
                {
                    assumed = handler;
                    // Delegate.Remove drops the last matching entry; removing a handler that was
                    // never added leaves the list unchanged, and removing the only one leaves
                    // null.
                    EventHandler<ChannelFailedEventArgs> value2 = (EventHandler<ChannelFailedEventArgs>)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange<EventHandler<ChannelFailedEventArgs>>(ref _ChannelFailed, value2, assumed);
                }
                while (handler != assumed);
            }
        }
        /// <summary>
        /// Wraps the channel Guid, the failed flag and the display state in ChannelFailedEventArgs
        /// and calls the subscribers in the order they subscribed; an exception from one handler
        /// propagates out of this call and skips the handlers after it.
        /// </summary>
        public static void OnChannelFailed(Guid outputID, bool failed, GPZDisplayState displayState)
        {

               
            // Invoking a null delegate would throw, so when nothing is subscribed the call returns
            // without doing anything.
            if (_ChannelFailed != null)
                _ChannelFailed(null, new ChannelFailedEventArgs(outputID, failed, displayState));
        }




        /// <summary>
        /// Handles events for the schedule
        /// </summary>
        private static EventHandler<ScheduleNeedsToRunEventArgs> _ScheduleNeedsToRun;
        /// <summary>
        /// Event raised when a Schedule needs to run.
        /// </summary>
        public static event EventHandler<ScheduleNeedsToRunEventArgs> ScheduleNeedsToRun
        {
            add
            {
                EventHandler<ScheduleNeedsToRunEventArgs> handler = _ScheduleNeedsToRun;
                EventHandler<ScheduleNeedsToRunEventArgs> assumed;

                do
                {
                    assumed = handler;
                    // Same compare-and-retry subscription as the channel event, here working on
                    // the schedule field.
                    EventHandler<ScheduleNeedsToRunEventArgs> value2 = (EventHandler<ScheduleNeedsToRunEventArgs>)Delegate.Combine(assumed, value);
                    handler = Interlocked.CompareExchange<EventHandler<ScheduleNeedsToRunEventArgs>>(ref _ScheduleNeedsToRun, value2, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                EventHandler<ScheduleNeedsToRunEventArgs> handler = _ScheduleNeedsToRun;
                EventHandler<ScheduleNeedsToRunEventArgs> assumed;

                do
                {
                    assumed = handler;
                    EventHandler<ScheduleNeedsToRunEventArgs> value2 = (EventHandler<ScheduleNeedsToRunEventArgs>)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange<EventHandler<ScheduleNeedsToRunEventArgs>>(ref _ScheduleNeedsToRun, value2, assumed);
                }
                while (handler != assumed);
            }
        }
        /// <summary>
        /// Passes the Schedule object through unchanged, null included, inside
        /// ScheduleNeedsToRunEventArgs; the caller waits until every handler has returned.
        /// </summary>
        public static void OnScheduleNeedsToRun(Schedule schedule)
        {
            if (_ScheduleNeedsToRun != null)
                _ScheduleNeedsToRun(null, new ScheduleNeedsToRunEventArgs(schedule));
        }




        /// <summary>
        /// Handles events for End Of Line Failure
        /// </summary>
        private static EventHandler<EndOfLineFailureEventArgs> _EndOfLineFailure;
        /// <summary>
        /// Event raised when an end of line failure changes state.
        /// </summary>
        public static event EventHandler<EndOfLineFailureEventArgs> EndOfLineFailure
        {
            add
            {
                EventHandler<EndOfLineFailureEventArgs> handler = _EndOfLineFailure;
                EventHandler<EndOfLineFailureEventArgs> assumed;

                do
                {
                    assumed = handler;
                    EventHandler<EndOfLineFailureEventArgs> value2 = (EventHandler<EndOfLineFailureEventArgs>)Delegate.Combine(assumed, value);
                    handler = Interlocked.CompareExchange<EventHandler<EndOfLineFailureEventArgs>>(ref _EndOfLineFailure, value2, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                EventHandler<EndOfLineFailureEventArgs> handler = _EndOfLineFailure;
                EventHandler<EndOfLineFailureEventArgs> assumed;

                do
                {
                    assumed = handler;
                    EventHandler<EndOfLineFailureEventArgs> value2 = (EventHandler<EndOfLineFailureEventArgs>)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange<EventHandler<EndOfLineFailureEventArgs>>(ref _EndOfLineFailure, value2, assumed);
                }
                while (handler != assumed);
            }
        }
        /// <summary>
        /// Forwards the address string, channel number, state flag, USPCN4Event value and display
        /// state to the EndOfLineFailureEventArgs constructor in that order; nothing is checked
        /// here.
        /// </summary>
        public static void OnEndOfLineFailure(string ipaddress, int channel, bool state, USPCN4Event eventType, GPZDisplayState displayState)
        {

               
            if (_EndOfLineFailure != null)
                _EndOfLineFailure(null, new EndOfLineFailureEventArgs( ipaddress, channel, state,eventType, displayState));
        }








        /// <summary>
        /// Handles events for GetMultiSV
        /// </summary>
        private static EventHandler<GetMultiSVEventArgs> _GetMultiSV;
        /// <summary>
        /// Event raised when a GetMultiSV response arrives.
        /// </summary>
        public static event EventHandler<GetMultiSVEventArgs> GetMultiSVResponse
        {
            // Subscribers attach through GetMultiSVResponse, but the backing field is _GetMultiSV
            // and the raiser is OnGetMultiSVResponse, so renaming one does not rename the others.
            add
            {
                EventHandler<GetMultiSVEventArgs> handler = _GetMultiSV;
                EventHandler<GetMultiSVEventArgs> assumed;

                do
                {
                    assumed = handler;
                    EventHandler<GetMultiSVEventArgs> value2 = (EventHandler<GetMultiSVEventArgs>)Delegate.Combine(assumed, value);
                    handler = Interlocked.CompareExchange<EventHandler<GetMultiSVEventArgs>>(ref _GetMultiSV, value2, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                EventHandler<GetMultiSVEventArgs> handler = _GetMultiSV;
                EventHandler<GetMultiSVEventArgs> assumed;

                do
                {
                    assumed = handler;
                    EventHandler<GetMultiSVEventArgs> value2 = (EventHandler<GetMultiSVEventArgs>)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange<EventHandler<GetMultiSVEventArgs>>(ref _GetMultiSV, value2, assumed);
                }
                while (handler != assumed);
            }
        }
        /// <summary>
        /// Packs both indexes and the status flag into GetMultiSVEventArgs; no range check happens
        /// here, so handlers receive the indexes exactly as the caller gave them.
        /// </summary>
        public static void OnGetMultiSVResponse(int gpzIndex, int gpzZoneIndex, bool status)
        {
            if (_GetMultiSV != null)
                _GetMultiSV(null, new GetMultiSVEventArgs(gpzIndex, gpzZoneIndex, status));
        }






        /// <summary>
        /// Handles events for GetPCHeadAudio
        /// </summary>
        private static EventHandler<GetPCHeadAudioEventArgs> _GetPCHeadAudio;
        /// <summary>
        /// Event raised when pc headphone audio is requested.
        /// </summary>
        public static event EventHandler<GetPCHeadAudioEventArgs> GetPCHeadAudio
        {
            add
            {
                EventHandler<GetPCHeadAudioEventArgs> handler = _GetPCHeadAudio;
                EventHandler<GetPCHeadAudioEventArgs> assumed;

                do
                {
                    assumed = handler;
                    EventHandler<GetPCHeadAudioEventArgs> value2 = (EventHandler<GetPCHeadAudioEventArgs>)Delegate.Combine(assumed, value);
                    handler = Interlocked.CompareExchange<EventHandler<GetPCHeadAudioEventArgs>>(ref _GetPCHeadAudio, value2, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                EventHandler<GetPCHeadAudioEventArgs> handler = _GetPCHeadAudio;
                EventHandler<GetPCHeadAudioEventArgs> assumed;

                do
                {
                    assumed = handler;
                    EventHandler<GetPCHeadAudioEventArgs> value2 = (EventHandler<GetPCHeadAudioEventArgs>)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange<EventHandler<GetPCHeadAudioEventArgs>>(ref _GetPCHeadAudio, value2, assumed);
                }
                while (handler != assumed);
            }
        }
        /// <summary>
        /// Delivers leftChannel and hearAudio unchanged in GetPCHeadAudioEventArgs; like the other
        /// raisers it runs the handlers on the calling thread before it returns.
        /// </summary>
        public static void OnGetPCHeadAudio(bool leftChannel, bool hearAudio)
        {
            if (_GetPCHeadAudio != null)
                _GetPCHeadAudio(null, new GetPCHeadAudioEventArgs(leftChannel, hearAudio));
        }


    }

}
