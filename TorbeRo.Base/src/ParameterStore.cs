/*
 * Keeps a dictionary of string parameters and runs loading, saving and resetting through a
 * MimeTypeCache that is given the store with SetProvider. The base class only wires each operation
 * to a fresh cache instance. DefaultParameterStore adds a second, saved dictionary that Save
 * copies the working set into. SharedParameterStore pushes its parameters to MimeTypeCache and
 * ConfigReader on save. Both subclasses refill the working dictionary from ConfigReader.Load
 * before handing off to the base Load.
 */
using System.Collections.Generic;

/// <summary>
/// Store of string parameters loaded, saved and reset through the shared cache.
/// </summary>
public abstract class ParameterStore
{
    /// <summary>
    /// Current parameters.
    /// </summary>
    protected Dictionary<string, string> parameters;

    /// <summary>
    /// Gets or sets current parameters.
    /// </summary>
    public Dictionary<string, string> Parameters
    {
        get
        {
            return this.parameters;
        }
        set
        {
            this.parameters = value;
        }
    }

    /// <summary>
    /// Each of the three operations builds its own cache instance and calls SetProvider(this) on it
    /// before the cache method that does the work.
    /// </summary>
    public virtual void Load()
    {
        var cache = new MimeTypeCache();
        cache.SetProvider(this);
        cache.Initialize();
    }

    public virtual void Save()
    {
        var cache = new MimeTypeCache();
        cache.SetProvider(this);
        cache.CopyStoreToProvider();
    }

    public virtual void Reset()
    {
        var cache = new MimeTypeCache();
        cache.SetProvider(this);
        cache.ResetStore();
    }

    internal void CopyFrom(CaseInsensitiveDictionary _headerCollection)
    {
        // The copy uses Dictionary's default comparer, so its lookups are case-sensitive. Later
        // changes to the source do not reach this dictionary.
        this.parameters = new Dictionary<string, string>(_headerCollection);
    }

    protected ParameterStore()
    {
    }
}

/// <summary>
/// Parameter store that keeps a saved copy of its parameters.
/// </summary>
public class DefaultParameterStore : ParameterStore
{
    /// <summary>
    /// A null argument fills both the saved set and the working set from ConfigReader.Load, calling
    /// it once for each. Otherwise each set gets its own copy of the given entries, so editing one
    /// leaves the other and the caller's dictionary untouched.
    /// </summary>
    public DefaultParameterStore(Dictionary<string, string> _headers)
    {
        if (_headers == null)
        {
            this.savedParameters = ConfigReader.Load();

            base.Parameters = ConfigReader.Load();
        }
        else
        {
            this.parameters = new Dictionary<string, string>();
            this.savedParameters = new Dictionary<string, string>();

            foreach (var entry in _headers)
            {
                this.parameters.Add(entry.Key, entry.Value);
                this.savedParameters.Add(entry.Key, entry.Value);
            }
        }
    }

    /// <summary>
    /// This is the saved set. The new Parameters property below hides the base one: a
    /// DefaultParameterStore reference sees this dictionary, while a ParameterStore reference sees
    /// the working set.
    /// </summary>
    private Dictionary<string, string> savedParameters;

    /// <summary>
    /// Gets or sets the saved parameters.
    /// </summary>
    public new Dictionary<string, string> Parameters
    {
        get
        {
            return this.savedParameters;
        }
        set
        {
            this.savedParameters = value;
        }
    }

    public override void Load()
    {
        var _defaultParameters = ConfigReader.Load();
        
        if (_defaultParameters != null)
        {
            
            // When ConfigReader.Load returns null, the working set is kept as it was. Otherwise it
            // is emptied and refilled, so no earlier keys survive.
            if (this.parameters == null)
            {
                this.parameters = new Dictionary<string, string>();
            }
            else
            {
                this.parameters.Clear();
            }

            foreach (var item in _defaultParameters)
            {
                base.Parameters.Add(item.Key, item.Value);
            }
        }

        base.Load();
    }

    /// <summary>
    /// Copies the working set into the saved set with no cache step. A null working set leaves the
    /// saved set unchanged.
    /// </summary>
    public override void Save()
    {
        if (this.parameters != null)
        {
            if (this.savedParameters == null)
            {
                this.savedParameters = new Dictionary<string, string>();
            }
            else
            {
                this.savedParameters.Clear();
            }

            foreach (var item in this.parameters)
            {
                this.savedParameters.Add(item.Key, item.Value);
            }
        }
    }

    public override void Reset()
    {
        this.savedParameters = new Dictionary<string, string>();
        var cache = new MimeTypeCache();
        // The saved set is emptied and the flag cleared before Initialize runs with this store as
        // provider. The working set is kept.
        MimeTypeCache.SetLoaded(false);
        cache.SetProvider(this);
        cache.Initialize();
    }
}

/// <summary>
/// Parameter store whose parameters are shared through the cache and the configuration.
/// </summary>
public class SharedParameterStore : ParameterStore
{
    public override void Load()
    {
        var _defaultParameters = ConfigReader.Load();
        if (_defaultParameters != null)
        {
            if (this.parameters == null)
            {
                this.parameters = new Dictionary<string, string>();
            }
            else
            {
                this.parameters.Clear();
            }

            foreach (var item in _defaultParameters)
            {
                this.Parameters.Add(item.Key, item.Value);
            }
        }
    
        base.Load();
    }

    public override void Save()
    {
        // Pushes the parameters to the cache and the configuration before the base Save runs its
        // own cache step.
        MimeTypeCache.ReplaceEntries(this.Parameters);
        ConfigReader.Save(this.Parameters);

        base.Save();
    }
}
