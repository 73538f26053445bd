/*
 * Implements ICustomTypeDescriptor so that anything browsing this object's properties sees a
 * filtered, wrapped and reordered list instead of the raw reflected one. GetProperties takes the
 * reflected properties from TypeDescriptor and keeps those that IsPropertyIncluded accepts. It
 * wraps each one in a WrappedPropertyDescriptor, forces read-only where IsReadOnlyProperty asks
 * for it, sorts the list and caches it. The wrappers report write failures through SetError.
 * UpdateError keeps an exception per property and optional links to dependent properties, and any
 * change to these clears the cached list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

public class FilteredDescriptor : ICustomTypeDescriptor, IDisposable
{
    [NonSerialized]
    private Dictionary<string, Exception> _propertyExceptions;
    [NonSerialized]
    private Dictionary<string, string[]> _propertyDependency;

    [NonSerialized]
    PropertyDescriptorCollection _filteredProperties;

    #region ICustomTypeDescriptor Members

    /// <summary>
    /// Each member here passes true for noCustomTypeDesc, so TypeDescriptor reads the class
    /// metadata directly instead of calling back into this implementation, which would recurse.
    /// </summary>
    public AttributeCollection GetAttributes()
    {
        return TypeDescriptor.GetAttributes(this, true);
    }

    public string GetClassName()
    {
        return TypeDescriptor.GetClassName(this, true);
    }

    public string GetComponentName()
    {
        return TypeDescriptor.GetComponentName(this, true);
    }

    public TypeConverter GetConverter()
    {
        return TypeDescriptor.GetConverter(this, true);
    }

    public EventDescriptor GetDefaultEvent()
    {
        return TypeDescriptor.GetDefaultEvent(this, true);
    }

    public PropertyDescriptor GetDefaultProperty()
    {
        return TypeDescriptor.GetDefaultProperty(this, true);
    }

    public object GetEditor(Type editorBaseType)
    {
        return TypeDescriptor.GetEditor(this, editorBaseType, true);
    }

    public EventDescriptorCollection GetEvents(Attribute[] attributes)
    {
        return TypeDescriptor.GetEvents(this, attributes, true);
    }

    public EventDescriptorCollection GetEvents()
    {
        return TypeDescriptor.GetEvents(this, true);
    }

    public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
    {
        // The list is built once and shared by both overloads. A later call with any attributes
        // returns the cached list until InvalidateProperties clears it.
        if (_filteredProperties == null)
        {
            PropertyDescriptorCollection originalProperties = TypeDescriptor.GetProperties(this, attributes, true);
            _filteredProperties = new PropertyDescriptorCollection(null);

            foreach (PropertyDescriptor pd in originalProperties)
            {
                if (IsPropertyIncluded(pd.Name))
                {
                    WrappedPropertyDescriptor wpd = new WrappedPropertyDescriptor(pd);

                    if (IsReadOnlyProperty(pd))
                    {
                        wpd.SetReadOnly(true);
                    }

                    _filteredProperties.Add(wpd);
                }
            }

            // Sort returns a new collection, so the sorted copy replaces the unsorted one.
            _filteredProperties = _filteredProperties.Sort(new PropertyOrderComparer());
        }

        return _filteredProperties;
    }

    public PropertyDescriptorCollection GetProperties()
    {
        if (_filteredProperties == null)
        {
            PropertyDescriptorCollection originalProperties = TypeDescriptor.GetProperties(this, true);
           _filteredProperties = new PropertyDescriptorCollection(null);

            foreach (PropertyDescriptor pd in originalProperties)
            {
                if (IsPropertyIncluded(pd.Name))
                {
                    WrappedPropertyDescriptor wpd = new WrappedPropertyDescriptor(pd);

                    if (IsReadOnlyProperty(pd))
                    {
                        wpd.SetReadOnly(true);
                    }

                    _filteredProperties.Add(wpd);
                }
            }

            _filteredProperties = _filteredProperties.Sort(new PropertyOrderComparer());
        }

        return _filteredProperties;
    }

    /// <summary>
    /// Orders wrappers by ascending GetOrder and breaks ties by DisplayName. For example, orders 0
    /// and 1000 give -1000, so the first comes earlier, while two properties at 1000 are compared
    /// by name. Both arguments are cast, so only wrappers can be sorted.
    /// </summary>
    private class PropertyOrderComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            WrappedPropertyDescriptor xx = (WrappedPropertyDescriptor)x;
            WrappedPropertyDescriptor yy = (WrappedPropertyDescriptor)y;

            if (xx.GetOrder() == yy.GetOrder())
            {
                return string.Compare(xx.DisplayName, yy.DisplayName);
            }
            else
            {
                return xx.GetOrder() - yy.GetOrder();
            }
        }
    }

    /// <summary>
    /// Returning this makes the wrappers read and write values on this object.
    /// </summary>
    public object GetPropertyOwner(PropertyDescriptor pd)
    {
        return this;
    }

    #endregion

    /// <summary>
    /// Subclasses override this to choose which reflected properties appear; the default keeps all
    /// of them.
    /// </summary>
    public virtual bool IsPropertyIncluded(string propertyName)
    {
        return true;
    }

    protected virtual bool IsReadOnlyProperty(PropertyDescriptor pd)
    {
        return false;
    }

    /// <summary>
    /// The base does nothing, so Dispose has an effect only when a subclass overrides this.
    /// </summary>
    protected virtual void SetReadOnly(bool readOnly)
    { 
    }

    public void Dispose()
    {
        SetReadOnly(true);
    }

    /// <summary>
    /// Passes no dependents, so only UpdateError callers can register them.
    /// </summary>
    public void SetError(string propertyName, Exception exception)
    {
        UpdateError(propertyName, exception, null);
    }

    /// <summary>
    /// A second exception for a property that already has one is ignored: the first exception is
    /// kept and the cache is left alone. Dependents are stored only together with a new error.
    /// Clearing also clears each dependent through SetError, recursively, and skips the property's
    /// own name. Example: UpdateError("A", e, {"B"}) and SetError("B", e2), then SetError("A",
    /// null), removes A, clears B and drops A's links.
    /// </summary>
    internal void UpdateError(string propertyName, Exception exception, string[] dependentProperties)
    {
        bool vhanged = false;

        if (exception != null)
        {
            if (_propertyExceptions == null)
            {
                _propertyExceptions = new Dictionary<string, Exception>();
            }

            if (! _propertyExceptions.ContainsKey(propertyName))
            {
                _propertyExceptions.Add(propertyName, exception);
                if (dependentProperties != null)
                {
                    if (_propertyDependency == null)
                    {
                        _propertyDependency = new Dictionary<string, string[]>();
                    }
                    _propertyDependency[propertyName] = dependentProperties;
                }
                vhanged = true;
            }
        }
        else if (_propertyExceptions != null && _propertyExceptions.ContainsKey(propertyName))
        {
            _propertyExceptions.Remove(propertyName);
            if (_propertyDependency != null && _propertyDependency.ContainsKey(propertyName))
            {
                foreach (string p in _propertyDependency[propertyName])
                {
                    if (p != propertyName)
                    {
                        SetError(p, null);
                    }
                }
                _propertyDependency.Remove(propertyName);
            }
            vhanged = true;
        }

        if (vhanged)
        {
            // Clearing the cache makes the next GetProperties call rebuild the wrappers.
            InvalidateProperties(this, null);
        }

    }

    public void InvalidateProperties(object sender, EventArgs e)
    {
        _filteredProperties = null;
    }

    
}
