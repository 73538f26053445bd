/*
 * Defines two attributes that carry a sort position and resource keys for a property, and a
 * descriptor that wraps another descriptor to apply them. The wrapper reads these attributes from
 * the wrapped descriptor. Its position feeds the ordering in FilteredDescriptor, and its name,
 * description and category are replaced by strings looked up in the project resources. Reads,
 * resets and serialization checks pass straight through. Writes also report success or failure
 * back to the owning FilteredDescriptor, which keeps one error per property.
 */
using System;
using System.Text;
using System.ComponentModel;

using TorbeRo.Drive.UI.Properties;

/// <summary>
/// Lower Order values place the property earlier when FilteredDescriptor sorts its wrappers.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
internal class DisplayOrderAttribute : Attribute
{
    private int _position;

    public DisplayOrderAttribute(int position)
    {
        this._position = position;
    }

    public int Order
    {
        // Both branches yield _position, so the stored position is returned as it is, including 0
        // and negative values.
        get {return this._position != 0?_position:0; }
        set { _position = value; }
    }

}


/// <summary>
/// Holds resource keys rather than text. Keys not passed to a constructor stay null, and the
/// wrapper then keeps the wrapped property's own description or category.
/// </summary>
internal class LocalizedPropertyAttribute : Attribute
{
    private readonly string _displayNameKey;
    private readonly string _descriptionKey;
    private readonly string _categoryKey;

    public LocalizedPropertyAttribute(string displayNameKey)
    {
        this._displayNameKey = displayNameKey;
    }

    public LocalizedPropertyAttribute(string displayNameKey, string descriptionKey)
    {
        this._displayNameKey = displayNameKey; 
        this._descriptionKey = descriptionKey;
    }

    public LocalizedPropertyAttribute(string displayNameKey, string descriptionKey, string categoryKey)
    {
        this._displayNameKey = displayNameKey;
        this._descriptionKey = descriptionKey;
        this._categoryKey = categoryKey;
    }

    public string GetNameKey()
    {
        return _displayNameKey;
    }

    public string GetDescriptionKey()
    {
        return _descriptionKey;
    }

    public string GetCategoryKey()
    {
        return _categoryKey;
    }

}

internal class WrappedPropertyDescriptor : PropertyDescriptor 
{
    private readonly PropertyDescriptor _baseProperty;

    private bool _readOnly = false;
    /// <summary>
    /// Every property without a DisplayOrderAttribute gets this same value, so those properties are
    /// ordered among themselves by display name.
    /// </summary>
    private readonly int _position = 1000;

    /// <summary>
    /// base(pd) copies the wrapped descriptor's name and attributes, so base.Name in SetValue is
    /// the original property name.
    /// </summary>
    public WrappedPropertyDescriptor(PropertyDescriptor pd)
        : base(pd)
    {
        _baseProperty = pd;

        // Find the DisplayOrderAttribute on the argument pd (property descriptor) and remember
        // its position. Used later to sort it alphabetically with other similarly placed
        // properties. Reasonably high, unspecified default value.
        
        foreach (Attribute attr in _baseProperty.Attributes)
        {
            if (attr is DisplayOrderAttribute)
            {
                _position = ((DisplayOrderAttribute)attr).Order;
                break;
            }
        }

        // if didn't find anything - _position will be 1000;
    }

    

    public int GetOrder()
    {
        return _position;
    }

    public override string DisplayName
    {
        get
        {
            foreach (Attribute attr in _baseProperty.Attributes)
            {
                if (attr is LocalizedPropertyAttribute)
                {
                    // The first LocalizedPropertyAttribute found decides the result. Its name key
                    // is used without the emptiness check that Description and Category apply.
                    return TorbeRo.Drive.UI.Properties.Resources.ResourceManager.GetString(((LocalizedPropertyAttribute)attr).GetNameKey());
                }
            }
            return _baseProperty.DisplayName;
        }
    }
    
    public override string Description
    {
        get
        {
            foreach (Attribute attr in _baseProperty.Attributes)
            {
                if (attr is LocalizedPropertyAttribute && !string.IsNullOrEmpty(((LocalizedPropertyAttribute)attr).GetDescriptionKey()))
                {
                    return Resources.ResourceManager.GetString(((LocalizedPropertyAttribute)attr).GetDescriptionKey());
                }
            }
            return _baseProperty.Description;
        }
    }

    public override string Category
    {
        get
        {
            foreach (Attribute attr in _baseProperty.Attributes)
            {
                if (attr is LocalizedPropertyAttribute && 
                    ! string.IsNullOrEmpty(((LocalizedPropertyAttribute)attr).GetCategoryKey()))
                {
                    return Resources.ResourceManager.GetString(((LocalizedPropertyAttribute)attr).GetCategoryKey());
                }
            }
            return _baseProperty.Category;
        }
    }


    internal void SetReadOnly(bool readOnly)
    {
        this._readOnly = readOnly;
    }

    public override bool CanResetValue(object component)
    {
        return _baseProperty.CanResetValue(component);
    }

    public override Type ComponentType
    {
        get { return _baseProperty.ComponentType; }
    }

    public override object GetValue(object component)
    {
        return _baseProperty.GetValue(component);
    }

    public override bool IsReadOnly
    {
        // Read-only when the owner forced it through SetReadOnly, or when the wrapped property
        // itself cannot be written.
        get { return _readOnly || _baseProperty.IsReadOnly; }
    }

    public override Type PropertyType
    {
        get { return _baseProperty.PropertyType; }
    }

    public override void ResetValue(object component)
    {
        _baseProperty.ResetValue(component);
    }

    /// <summary>
    /// component must be a FilteredDescriptor, because both outcomes cast it to clear or store this
    /// property's error.
    /// </summary>
    public override void SetValue(object component, object value)
    {
        try
        {
            _baseProperty.SetValue(component, value);
            ((FilteredDescriptor)component).SetError(base.Name, null);
        }
        catch(Exception exception)
        {
            // Value comparison: the error is stored only when the property still reports the
            // rejected value; otherwise the exception is passed on to the caller.
            if (object.Equals(_baseProperty.GetValue(component), value))
            {
                ((FilteredDescriptor)component).SetError(base.Name, exception);
            }
            else
            {
                // A bare throw passes on the original exception with its stack trace intact.
                throw;
            }
        }
    }

    public override bool ShouldSerializeValue(object component)
    {
        return _baseProperty.ShouldSerializeValue(component);
    }
}
