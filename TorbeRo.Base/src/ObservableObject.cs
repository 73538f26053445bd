using System;
using System.ComponentModel;

/// <summary>
/// Represents class which notify user interface engine on occured changes in objects
/// </summary>
public class ObservableObject : INotifyPropertyChanged
{
    /// <summary>
    /// property change event
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raise property changed event for the specified property
    /// </summary>
    /// <param name="propName">property name</param>
    protected void OnPropertyChanged(string propName)
    {
        // The handler is read twice, so one removed between the test and the call can still race.
        if (this.PropertyChanged != null)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }

    /// <summary>
    /// property raise helper
    /// sets a new value and raise a property changed event
    /// </summary>
    /// <typeparam name="t">type parameter</typeparam>
    /// <param name="value">new value assigned</param>
    /// <param name="propertyName">property name</param>
    /// <param name="field">underlying storage field</param>
    protected void SetProperty<t>(t value, string propertyName, ref t field)
    {
        // object.Equals avoids raising the event when the value is equal, including both null;
        // value types are boxed to compare.
        if (object.Equals(field, value))
        {
            return;
        }

        // The field is set before the event so handlers read the new value.
        field = value;
        OnPropertyChanged(propertyName);
    }
}

/// <summary>
/// marks whether the target property is allowed to be imported
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class ImportPermissionAttribute : Attribute
{
    /// <summary>
    /// backing storage for import flag
    /// </summary>
    private bool sec = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="ImportPermissionAttribute"/> class.
    /// </summary>
    /// <param name="allow">
    /// A value indicating whether property is allowed to import
    /// </param>
    public ImportPermissionAttribute(bool allow)
    {
        this.sec = allow;
    }

    /// <summary>
    /// Gets or sets a value indicating whether import is allowed
    /// </summary>
    public bool AllowImport
    {
        get
        {
            return this.sec;
        }

        set
        {
            this.sec = value;
        }
    }
}
