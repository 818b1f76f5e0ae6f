using System;
using System.ComponentModel;

/// <summary>
/// Proxy class containing options displayed in SRDebugging System
/// </summary>
public class SROptions
{
    /// <summary>
    /// One shared instance, always returned by Current.
    /// </summary>
    private static readonly SROptions _current = new SROptions();

    /// <summary>
    /// static instance of the options proxy object
    /// </summary>
    public static SROptions Current
    {
        get { return _current; }
    }

    public event SROptionsPropertyChanged PropertyChanged;

    /// <summary>
    /// Does nothing when no handler is attached.
    /// </summary>
    public void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }
    }

    /// <summary>
    /// Restrict the values of an integer or double property to a range (inclusive). Recommended to be used with a slider.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        /// <summary>
        /// Min and Max are inclusive bounds. Min is expected not to exceed Max; the constructor
        /// does not check this.
        /// </summary>
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }


    /// <summary>
    /// Defines the increment between each value when the property is edited. For numeric properties
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;

        /// <summary>
        /// Each edit moves the value by this step.
        /// </summary>
        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    /// <summary>
    /// Defines a priority when sorting option containers. Higher values are first on the page, lower last.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    /// <summary>
    /// Overrides the code-name of the property or method with a new name, for display in the debugger.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }
}
