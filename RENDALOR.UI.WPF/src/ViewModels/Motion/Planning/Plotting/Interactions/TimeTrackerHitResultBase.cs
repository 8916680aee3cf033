/*
 * Base for tracker results keyed by a time in seconds. The generic subclass adds a typed Value
 * that raises change notification. Subclasses that override Time call base.Time so the TimeLabel
 * change still fires.
 */
using RENDALOR.Units.Time;
using System;
using RENDALOR.UI.ViewModels;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Interactions
{
    public abstract class
            TimeTrackerHitResultBase
            : RENDALOR.UI.ViewModels.VM_Base
    {
        #region Fields
        private RENDALOR.Units.Time.s _time;
        #endregion

        #region Properties
        /// <summary>
        /// TimeLabel has no backing field. It reads Time.Value as seconds, formats it with
        /// PlotHelpers.TimeSpanFormat, and is refreshed whenever the Time setter raises its change.
        /// </summary>
        public string
                TimeLabel
        =>
                TimeSpan.FromSeconds(this.Time.Value).ToString(PlotHelpers.TimeSpanFormat);

        public virtual RENDALOR.Units.Time.s
                Time
        {
            get => _time;
            set
            {
                if(_time != value)
                {
                    _time = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(TimeLabel));
                }
            }
        }
        #endregion
    }

    public abstract class TimeTrackerHitResultBase<T> : TimeTrackerHitResultBase
    {
        #region Fields
        private T _value;
        #endregion

        #region Properties
        public T Value
        {
            get => _value;
            set
            {
                if(!object.Equals(_value, value))
                {
                    _value = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion
    }
}
