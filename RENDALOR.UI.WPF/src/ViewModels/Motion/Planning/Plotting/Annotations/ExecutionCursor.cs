/*
 * Keeps one shared time and selection state for a cursor that is drawn as several segments. The
 * time is clamped to the timeline's duration, and both values are copied to every registered
 * segment whenever they change.
 */
using System.Collections.Generic;
using RENDALOR.Units.Time;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations
{
    public class ExecutionCursor
    {
        private s _time;
        private bool _isSelected;

        public bool IsSelectable { get; internal set; } = true;

        private HashSet<ExecutionCursorSegment> Segments { get; } = new HashSet<ExecutionCursorSegment>();

        public ExecutionCursor(VM_Timeline timeline)
        {
            Timeline = timeline;
        }

        private VM_Timeline Timeline { get; }

        public s Time
        {
            get => _time;

            set
            {
                // With a Duration of 10, setting 12 stores 10 and setting -3 stores 0. Unlike
                // IsSelected, this setter does not refresh the timeline.
                if (value > Timeline.Duration)
                    _time = Timeline.Duration;
                else if (value < 0)
                    _time = 0;
                else
                    _time = value;

                foreach (var localCursor in Segments)
                    localCursor.Time = _time;
            }
        }

        public bool IsSelected
        {
            get => _isSelected;

            set
            {
                _isSelected = value;

                foreach (var localCursor in Segments)
                    localCursor.Selected = _isSelected;

                Timeline.Refresh(false);
            }
        }

        /// <summary>
        /// The HashSet ignores a second add of the same segment, but that segment is still
        /// synchronised again with the current time and selection.
        /// </summary>
        public void AddSegment(ExecutionCursorSegment localCursor)
        {
            Segments.Add(localCursor);
            localCursor.Time = Time;
            localCursor.Selected = IsSelected;
        }

        public void RemoveSegment(ExecutionCursorSegment localCursor)
        {
            Segments.Remove(localCursor);
        }
    }
}
