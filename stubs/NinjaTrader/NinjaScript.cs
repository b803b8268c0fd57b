// Stand-in for NinjaTrader 8 (NinjaTrader.NinjaScript): the NinjaScript base classes, series and
// attributes. The host's part (the bars an input carries, bar updates) does its real small job;
// host services (share, mail) send nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript.DrawingTools;

namespace NinjaTrader.NinjaScript
{
    public enum State
    {
        Undefined,
        SetDefaults,
        Configure,
        Active,
        DataLoaded,
        Historical,
        Transition,
        Realtime,
        Terminated,
        Finalized
    }

    public enum Calculate
    {
        OnBarClose,
        OnEachTick,
        OnPriceChange
    }

    public enum Condition
    {
        CrossAbove,
        CrossBelow,
        Equals,
        Greater,
        GreaterEqual,
        Less,
        LessEqual,
        NotEqual
    }

    public interface ISeries<T>
    {
        T this[int barsAgo] { get; }
        int Count { get; }
        T GetValueAt(int barIndex);
    }

    /// <summary>Values by bar, indexed bars-ago from the owner's current bar.</summary>
    public class Series<T> : ISeries<T>
    {
        private readonly NinjaScriptBase owner;
        private readonly List<T> values = new List<T>();

        public Series(NinjaScriptBase ninjaScriptBase)
        {
            owner = ninjaScriptBase;
        }

        public T this[int barsAgo]
        {
            get { return values[owner.CurrentBar - barsAgo]; }
            set
            {
                int index = owner.CurrentBar - barsAgo;
                while (values.Count <= index)
                    values.Add(default(T));
                values[index] = value;
            }
        }

        public int Count { get { return values.Count; } }

        public T GetValueAt(int barIndex) { return values[barIndex]; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NinjaScriptPropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class ExcludeFromTemplateAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyEditorAttribute : Attribute
    {
        public PropertyEditorAttribute(string editorKey) { EditorKey = editorKey; }
        public string EditorKey { get; private set; }
    }

    public class AlertConditionItem
    {
        public string Name { get; set; }
        public bool ShouldOnlyDisplayName { get; set; }
        public object Tag { get; set; }
    }

    public class ChartAlertValue
    {
        public DateTime Time { get; set; }
        public double Value { get; set; }
    }

    /// <summary>Every NinjaScript: its defaults are set as it is created.</summary>
    public abstract class NinjaScript : IDisposable
    {
        protected NinjaScript()
        {
            SetState(State.SetDefaults);
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public virtual string DisplayName { get { return Name; } }
        public State State { get; private set; }

        public void SetState(State state)
        {
            State = state;
            OnStateChange();
        }

        protected virtual void OnStateChange() { }

        public virtual void CopyTo(NinjaScript ninjaScript) { }

        /// <summary>The platform's NinjaScript output window; here the console.</summary>
        public void Print(object value)
        {
            Console.WriteLine(value);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    public abstract class NinjaScriptBase : NinjaScript
    {
        private ISeries<double> input;

        protected NinjaScriptBase()
        {
            CurrentBar = -1;
        }

        public List<NinjaScriptBase> NinjaScripts { get; } = new List<NinjaScriptBase>();
        public NinjaScriptBase Parent { get; set; }
        public Calculate Calculate { get; set; }
        public bool IsSuspendedWhileInactive { get; set; }
        public bool IsDataSeriesRequired { get; set; }
        public int CurrentBar { get; private set; }
        public Collection<DrawingTool> DrawObjects { get; } = new Collection<DrawingTool>();

        /// <summary>The series the script runs on: the one handed to SetInput, else the parent's.</summary>
        public ISeries<double> Input
        {
            get { return input ?? Parent?.Input; }
        }

        /// <summary>The bars of the input: a Bars input itself, else the input script's bars.</summary>
        public Bars Bars
        {
            get { return Input as Bars ?? (Input as NinjaScriptBase)?.Bars ?? Parent?.Bars; }
        }

        public BarsPeriod BarsPeriod { get { return Bars?.BarsPeriod; } }
        public Instrument Instrument { get { return Bars?.Instrument; } }
        public double TickSize { get { return Instrument.MasterInstrument.TickSize; } }

        public void SetInput(ISeries<double> series)
        {
            input = series;
        }

        protected virtual void OnBarUpdate() { }

        protected virtual void OnMarketData(MarketDataEventArgs marketDataUpdate) { }

        /// <summary>Processes the bars up to the last one, each child script before this one.</summary>
        public void Update()
        {
            while (CurrentBar < Bars.Count - 1)
            {
                int barIndex = CurrentBar + 1;
                foreach (NinjaScriptBase child in NinjaScripts.ToArray())
                    if (child.Bars == Bars && child.CurrentBar < barIndex)
                        child.Update();
                CurrentBar = barIndex;
                OnBarUpdate();
            }
        }

        public void TriggerCustomEvent(Action<object> customEvent, object state)
        {
            customEvent(state);
        }

        public void RemoveDrawObject(string tag)
        {
            for (int i = DrawObjects.Count - 1; i >= 0; i--)
                if (DrawObjects[i].Tag == tag)
                    DrawObjects.RemoveAt(i);
        }

        /// <summary>
        /// This is empty in the stub, so nothing is redrawn here. In NinjaTrader it makes the chart
        /// render the script again.
        /// </summary>
        public virtual void ForceRefresh() { }

        /// <summary>A share service of the platform (mail, social); the stand-in sends nothing.</summary>
        public void Share(string serviceName, string message) { }

        /// <summary>The platform's mail service; the stand-in sends nothing.</summary>
        public void SendMail(string to, string subject, string text) { }
    }

    /// <summary>Hands back the component's properties, for converters that filter them.</summary>
    public class IndicatorBaseConverter : TypeConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(value, attributes);
        }
    }

    [TypeConverter(typeof(IndicatorBaseConverter))]
    public abstract class IndicatorBase : NinjaScriptBase, ISeries<double>
    {
        protected IndicatorBase()
        {
            Value = new Series<double>(this);
            IsVisible = true;
        }

        public bool IsOverlay { get; set; }
        public bool IsAutoScale { get; set; }
        public bool IsVisible { get; set; }
        public bool DisplayInDataBox { get; set; }
        public bool DrawOnPricePanel { get; set; }
        public bool DrawHorizontalGridLines { get; set; }
        public bool DrawVerticalGridLines { get; set; }
        public bool PaintPriceMarkers { get; set; }
        public int Displacement { get; set; }
        public int Panel { get; set; }
        public NinjaTrader.Gui.Chart.ScaleJustification ScaleJustification { get; set; }

        /// <summary>The chart background of the current bar; null leaves it unshaded.</summary>
        [Browsable(false)]
        public System.Windows.Media.Brush BackBrush { get; set; }

        [Browsable(false)]
        public Series<double> Value { get; private set; }

        public double this[int barsAgo] { get { return Value[barsAgo]; } }
        public int Count { get { return Value.Count; } }
        public double GetValueAt(int barIndex) { return Value.GetValueAt(barIndex); }

        public bool EqualsInput(ISeries<double> series)
        {
            return ReferenceEquals(Input, series);
        }

        /// <summary>
        /// Sets up a new indicator on the input under this script, brings it to this script's state
        /// and keeps it in the cache array and in NinjaScripts.
        /// </summary>
        protected T CacheIndicator<T>(T indicator, ISeries<double> input, ref T[] cache) where T : IndicatorBase
        {
            indicator.Parent = this;
            indicator.SetInput(input);
            foreach (State state in new[] { State.Configure, State.DataLoaded })
                if (State >= state)
                    indicator.SetState(state);

            Array.Resize(ref cache, cache == null ? 1 : cache.Length + 1);
            cache[cache.Length - 1] = indicator;
            lock (NinjaScripts)
                NinjaScripts.Add(indicator);
            return indicator;
        }
    }

    public abstract class StrategyBase : NinjaScriptBase { }

    public abstract class MarketAnalyzerColumnBase : NinjaScriptBase { }

    public abstract class PerformanceMetricBase : NinjaScript { }
}
