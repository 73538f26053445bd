/*
 * Keeps one process-wide map from lookup keys to MIME type strings, guarded by a single lock and
 * filled on first use from configuration, from a provider's stored parameters or from a built-in
 * default table. CreateSnapshot runs Initialize when the map does not exist yet, then hands
 * callers a new dictionary built from it. ReplaceEntries swaps in a whole new map. The map, the
 * loaded flag, the lock and both built-in tables are static and shared by every instance, while
 * the ParameterStore provider belongs to one instance. ResetStore and CopyStoreToProvider push the
 * map into that provider, and Initialize can pull the provider's values back into the map.
 */
using System.Collections.Generic;

/// <summary>
/// Container for base data
/// </summary>
public class MimeTypeCache
{
    /// <summary>
    /// Provider for this instance only, null on a new instance. Because MimeLookup creates a fresh
    /// MimeTypeCache for every call, any Initialize reached through it starts with this field null
    /// and takes the configuration branch.
    /// </summary>
    private ParameterStore m_Settings;
    /// <summary>
    /// Shared flag meaning the working map has been filled, either from the defaults or from the
    /// provider. While it is true, Initialize stops before applying provider values again.
    /// </summary>
    private static bool m_MIMETypesLoaded;
    /// <summary>
    /// The shared working map. Null means it has never been built, and CreateSnapshot uses that as
    /// its cue to call Initialize.
    /// </summary>
    private static CaseInsensitiveDictionary m_MIMETypesMap;
    /// <summary>
    /// A single lock object that guards every read and write of the working map in this class.
    /// Monitor locks are reentrant for the owning thread, so Initialize can call ResetStore and
    /// ReplaceEntries while it already holds this lock.
    /// </summary>
    private static object m_LockObject = new object();
    /// <summary>
    /// Built-in default table, created lazily by GetDefaultMappings and then reused for the life of
    /// the process.
    /// </summary>
    private static Dictionary<string, string> m_DefaultMIMETypes;
    /// <summary>
    /// Second built-in table, created lazily by GetFallbackMappings and kept after the first call.
    /// </summary>
    private static Dictionary<string, string> m_FallbackMappings;

    /// <summary>
    /// The returned dictionary is a new object, so callers who change it, such as
    /// MimeLookup.RegisterExtension, must pass it to ReplaceEntries for the change to reach the
    /// shared map.
    /// </summary>
    internal CaseInsensitiveDictionary CreateSnapshot()
    {
        // Taking the lock here covers both the null check and the possible first build in one
        // step, so two threads cannot both see a null map and both run Initialize at once.
        lock (m_LockObject)
        {
            if (m_MIMETypesMap == null)
            {
                // Runs only on the first request, or after something has left the map null. Later
                // snapshots reuse the existing map without reloading.
                Initialize();
            }
            // Built while the lock is still held, so the snapshot never reflects a replacement
            // that is only half done.
            return new CaseInsensitiveDictionary(m_MIMETypesMap, false);
        }
    }

    /// <summary>
    /// Static and unaware of any provider: it changes only the working map and leaves the loaded
    /// flag and every ParameterStore alone. A later Initialize with the loaded flag false can still
    /// overlay provider values on top of what was put here.
    /// </summary>
    internal static void ReplaceEntries(Dictionary<string, string> mimeTypes)
    {
        // Same lock as CreateSnapshot, so a snapshot sees either the old map or the new one, never
        // a mixture.
        lock (m_LockObject)
        {
            m_MIMETypesMap = null;
            // A new map object is built instead of clearing the current one. Any code still
            // holding the old map is therefore left unchanged.
            m_MIMETypesMap = new CaseInsensitiveDictionary(false);
            // The new map holds exactly the entries passed in. Keys missing from mimeTypes,
            // including the built-in defaults, are gone after this call.
            m_MIMETypesMap.AddRange(mimeTypes);
        }
    }

    /// <summary>
    /// Returns the provider of this instance only; other instances may hold a different provider or
    /// none.
    /// </summary>
    public ParameterStore GetProvider()
    {
        return this.m_Settings;
    }

    /// <summary>
    /// Takes effect in the next Initialize, ResetStore or CopyStoreToProvider call made on this
    /// instance.
    /// </summary>
    public void SetProvider(ParameterStore value)
    {
        this.m_Settings = value;
    }

    /// <summary>
    /// Reads the shared flag that ResetStore and Initialize set once the map has been filled.
    /// </summary>
    public static bool GetLoaded()
    {
        return m_MIMETypesLoaded;
    }

    /// <summary>
    /// Setting false makes the next Initialize, on an instance whose provider has Parameters and
    /// while the map exists, drop those parameters and rebuild the map from the defaults (see
    /// below).
    /// </summary>
    public static void SetLoaded(bool value)
    {
        m_MIMETypesLoaded = value;
    }

    /// <summary>
    /// Loads MIME map from the provider or the configuration
    /// </summary>
    public void Initialize()
    {
        // The whole load runs under the shared lock. The nested calls to ResetStore and
        // ReplaceEntries lock the same object again, which is allowed on the same thread.
        lock (m_LockObject)
        {
            // First-time path: an empty map is created so that the steps below can write into it
            // or replace it.
            if (m_MIMETypesMap == null)
            {
                m_MIMETypesMap = new CaseInsensitiveDictionary(false);
            }
            else if(!m_MIMETypesLoaded && m_Settings != null && m_Settings.Parameters != null)
            {
                // The map exists but is not marked loaded, so this instance's stored parameters
                // are discarded. The null check further down then forces a reset to defaults.
                // Trace: SetLoaded(false), then Initialize on an instance with a provider, leaves
                // both the map and the provider holding the default table.
                m_Settings.Parameters = null;
            }

            // No provider has been set on this instance, which is always the case when the call
            // comes through CreateSnapshot from MimeLookup. One is created and filled from
            // configuration or from the defaults.
            if (m_Settings == null)
            {
                m_Settings = new SharedParameterStore();
                // Staging copy of the configured pairs, which is handed to the new provider before
                // it reaches the working map.
                var defaultMap = new CaseInsensitiveDictionary(false);
                // A null result means no MIME mappings are configured, and the built-in defaults
                // are used instead.
                var baseMap = ConfigReader.GetMimeTypes();
                if (baseMap == null)
                {
                    // Clears or creates the map, writes every default pair into it, marks it
                    // loaded and copies it into the provider that was just created.
                    ResetStore();
                    // The provider ends up holding the same pairs as the working map, so the
                    // Parameters check below finds values and the loaded check returns early.
                    m_Settings.CopyFrom(m_MIMETypesMap);
                }
                else
                {
                    // Each configured pair is added one at a time into the staging dictionary,
                    // keeping the order in which configuration returns them.
                    foreach (var pair in baseMap)
                    {
                        defaultMap.Add(pair.Key, pair.Value);
                    }
                    // The provider receives the configured pairs first, and the working map is
                    // then built from the provider instead of from baseMap directly.
                    m_Settings.CopyFrom(defaultMap);
                    // Replaces the empty map made above with one that holds only the configured
                    // pairs. The defaults are not merged in on this path.
                    ReplaceEntries(m_Settings.Parameters);
                }
            }

            // Reached after the parameters were discarded above, or when a provider was set on
            // this instance without any parameters. Either way, the map and the provider both fall
            // back to the defaults.
            if (m_Settings.Parameters == null)
            {
                ResetStore();
                // ResetStore has already copied the map into the provider, because m_Settings is
                // non-null at this point. This copies the same content once more before the early
                // return.
                m_Settings.CopyFrom(m_MIMETypesMap);
                return;
            }

            // Once the map is marked loaded, the provider's values are not applied again, so later
            // edits to Parameters do not reach the map through this method.
            if (m_MIMETypesLoaded)
            {
                return;
            }

            // Overlay step: provider values overwrite entries with the same key, and map entries
            // the provider lacks are kept. On the configuration path this rewrites the same pairs
            // that ReplaceEntries just stored.
            foreach (var pair in m_Settings.Parameters)
            {
                m_MIMETypesMap[pair.Key] = pair.Value; 
            }
            // Marks the load as done so later Initialize calls stop at the check above until
            // SetLoaded(false) is called.
            MimeTypeCache.m_MIMETypesLoaded = true;
        }
    }

    /// <summary>
    /// Syncronize settings MIMETypes with working MimeTypesMap
    /// </summary>
    public void CopyStoreToProvider()
    {
        // Pushes the shared map into this instance's provider, the reverse of the overlay in
        // Initialize.
        lock (m_LockObject)
        {
            // With no map built yet, there is nothing to copy, and the provider is left exactly as
            // it was.
            if (m_MIMETypesMap == null)
            {
                return;
            }

            // Expects this instance to have a provider whose Parameters is non-null. With a null
            // provider or a null Parameters, this line throws NullReferenceException.
            m_Settings.Parameters.Clear();
            // After this loop, the provider holds exactly the map's pairs. Keys stored only in the
            // provider were removed by the Clear above.
            foreach (var pair in m_MIMETypesMap)
            {
                // Add is used because the dictionary was just cleared, so each key from the map is
                // written once.
                m_Settings.Parameters.Add(pair.Key, pair.Value);
            }
        }
    }

    /// <summary>
    /// Loads MIMEMap with the default values
    /// </summary>
    public void ResetStore()
    {
        // Restores the shared map to the built-in default table. Both Initialize and outside
        // callers use it.
        lock (m_LockObject)
        {

            // Creates the map if it was never built. Otherwise it is emptied in place, so code
            // holding the current map object sees the reset.
            if (m_MIMETypesMap == null)
            {
                m_MIMETypesMap = new CaseInsensitiveDictionary(false);
            }
            else
            {
                m_MIMETypesMap.Clear();
            }

            // GetDefaultMappings builds its table on the first call, so a reset can be the step
            // that creates it.
            foreach (var pair in GetDefaultMappings())
            {
                // The indexer overwrites instead of throwing, so a key that matches one already
                // written, under the map's comparer, keeps the later value.
                m_MIMETypesMap[pair.Key] = pair.Value;
            }
            // Marking the map loaded here is why Initialize, after a reset, returns before
            // applying any provider values.
            MimeTypeCache.m_MIMETypesLoaded = true;
            // Without a provider on this instance, only the shared map is reset.
            if (m_Settings == null)
            {
                return;
            }

            // The provider is overwritten with the defaults, so its own earlier values are lost.
            m_Settings.CopyFrom(m_MIMETypesMap);
        }
    }

    /// <summary>
    /// Returns the shared default table by reference, not a copy, so any change a caller makes to
    /// it is seen by every later ResetStore.
    /// </summary>
    public static Dictionary<string, string> GetDefaultMappings()
    {
        // Lazy build with no lock of its own. The first call, often made from ResetStore under
        // m_LockObject, fills the table, and later calls return that same instance.
        if (m_DefaultMIMETypes == null)
        {
            // The field is assigned before any entries are added. If an Add throws partway
            // through, later calls find it non-null and return the entries added so far. The
            // default Dictionary constructor compares keys ordinally and with case sensitivity.
            m_DefaultMIMETypes = new Dictionary<string, string>();
            // Keys come from Strings.Messages methods and most values from StringTable fields.
            // Several keys share one value, for example Mw is used for both the me and mf keys, so
            // many keys can map to the same type. Dictionary.Add throws ArgumentException if a key
            // repeats.
            m_DefaultMIMETypes.Add(Strings.Messages.mC(), StringTable.Mu);
            m_DefaultMIMETypes.Add(Strings.Messages.mc(), StringTable.MV);
            m_DefaultMIMETypes.Add(Strings.Messages.mD(), StringTable.Mv);
            m_DefaultMIMETypes.Add(Strings.Messages.md(), StringTable.es);
            m_DefaultMIMETypes.Add(Strings.Messages.mE(), StringTable.MW);
            m_DefaultMIMETypes.Add(Strings.Messages.me(), StringTable.Mw);
            m_DefaultMIMETypes.Add(Strings.Messages.mF(), StringTable.MX);
            m_DefaultMIMETypes.Add(Strings.Messages.mf(), StringTable.Mw);
            m_DefaultMIMETypes.Add(Strings.Messages.mG(), StringTable.MV);
            m_DefaultMIMETypes.Add(Strings.Messages.mg(), StringTable.Mx);
            m_DefaultMIMETypes.Add(Strings.Messages.mH(), StringTable.MV);
            m_DefaultMIMETypes.Add(Strings.Messages.mh(), StringTable.jS);
            m_DefaultMIMETypes.Add(Strings.Messages.mI(), StringTable.MY);
            m_DefaultMIMETypes.Add(Strings.Messages.mi(), StringTable.eJ);
            m_DefaultMIMETypes.Add(Strings.Messages.mJ(), StringTable.le);
            m_DefaultMIMETypes.Add(Strings.Messages.mj(), StringTable.My);
            m_DefaultMIMETypes.Add(Strings.Messages.mK(), StringTable.MZ);
            m_DefaultMIMETypes.Add(Strings.Messages.mk(), StringTable.Mz);
            m_DefaultMIMETypes.Add(Strings.Messages.mL(), StringTable.mA);
            m_DefaultMIMETypes.Add(Strings.Messages.ml(), StringTable.ma);
            m_DefaultMIMETypes.Add(Strings.Messages.mM(), StringTable.le);
            m_DefaultMIMETypes.Add(Strings.Messages.mm(), StringTable.Lz);
            m_DefaultMIMETypes.Add(Strings.Messages.mN(), StringTable.ma);
            m_DefaultMIMETypes.Add(Strings.Messages.mn(), StringTable.eq);
            m_DefaultMIMETypes.Add(Strings.Messages.mO(), StringTable.mB);
            m_DefaultMIMETypes.Add(Strings.Messages.mo(), StringTable.mb);
            m_DefaultMIMETypes.Add(Strings.Messages.mP(), StringTable.mC);
            m_DefaultMIMETypes.Add(Strings.Messages.mp(), StringTable.mc);
            m_DefaultMIMETypes.Add(Strings.Messages.mQ(), StringTable.mD);
            m_DefaultMIMETypes.Add(Strings.Messages.mq(), StringTable.md);
            m_DefaultMIMETypes.Add(Strings.Messages.mR(), StringTable.eJ);
            m_DefaultMIMETypes.Add(Strings.Messages.mr(), StringTable.mE);
            m_DefaultMIMETypes.Add(Strings.Messages.mS(), StringTable.eF);
            m_DefaultMIMETypes.Add(Strings.Messages.ms(), StringTable.eF);
            m_DefaultMIMETypes.Add(Strings.Messages.mT(), StringTable.me);
            m_DefaultMIMETypes.Add(Strings.Messages.mt(), StringTable.mF);
            m_DefaultMIMETypes.Add(Strings.Messages.mU(), StringTable.mF);
            m_DefaultMIMETypes.Add(Strings.Messages.mu(), StringTable.ma);
            m_DefaultMIMETypes.Add(Strings.Messages.mV(), StringTable.MZ);
            m_DefaultMIMETypes.Add(Strings.Messages.mv(), StringTable.mF);
            m_DefaultMIMETypes.Add(Strings.Messages.mW(), StringTable.lv);
            m_DefaultMIMETypes.Add(Strings.Messages.mw(), StringTable.eJ);
            m_DefaultMIMETypes.Add(Strings.Messages.mX(), StringTable.mf);
            m_DefaultMIMETypes.Add(Strings.Messages.mx(), StringTable.mG);
            m_DefaultMIMETypes.Add(Strings.Messages.mY(), StringTable.Li);
            m_DefaultMIMETypes.Add(Strings.Messages.my(), StringTable.es);
            m_DefaultMIMETypes.Add(Strings.Messages.mZ(), StringTable.mg);
            m_DefaultMIMETypes.Add(Strings.Messages.mz(), StringTable.Mf);
            // This is the only entry whose value comes from Strings.Messages instead of
            // StringTable. GetFallbackMappings adds the same key and value pair.
            m_DefaultMIMETypes.Add(Strings.Messages.NA(), Strings.Messages.Na());
            m_DefaultMIMETypes.Add(Strings.Messages.NB(), StringTable.mH);
            m_DefaultMIMETypes.Add(Strings.Messages.Nb(), StringTable.mh);
            m_DefaultMIMETypes.Add(Strings.Messages.NC(), StringTable.kn);
            m_DefaultMIMETypes.Add(Strings.Messages.Nc(), StringTable.mI);
            m_DefaultMIMETypes.Add(Strings.Messages.ND(), StringTable.mi);
            m_DefaultMIMETypes.Add(Strings.Messages.Nd(), StringTable.mJ);
            m_DefaultMIMETypes.Add(Strings.Messages.NE(), StringTable.mj);
            m_DefaultMIMETypes.Add(Strings.Messages.Ne(), StringTable.le);
            m_DefaultMIMETypes.Add(Strings.Messages.NF(), StringTable.mK);
            m_DefaultMIMETypes.Add(Strings.Messages.Nf(), StringTable.mk);
            m_DefaultMIMETypes.Add(Strings.Messages.NG(), StringTable.lD);
            m_DefaultMIMETypes.Add(Strings.Messages.Ng(), StringTable.lD);
            m_DefaultMIMETypes.Add(Strings.Messages.NH(), StringTable.Eu);
            m_DefaultMIMETypes.Add(Strings.Messages.Nh(), StringTable.mL);
            m_DefaultMIMETypes.Add(Strings.Messages.NI(), StringTable.ml);
            m_DefaultMIMETypes.Add(Strings.Messages.Ni(), StringTable.kO);
            m_DefaultMIMETypes.Add(Strings.Messages.NJ(), StringTable.mM);
            m_DefaultMIMETypes.Add(Strings.Messages.Nj(), StringTable.mL);
            m_DefaultMIMETypes.Add(Strings.Messages.NK(), StringTable.mm);
            m_DefaultMIMETypes.Add(Strings.Messages.Nk(), StringTable.kP);
            m_DefaultMIMETypes.Add(Strings.Messages.NL(), StringTable.mN);
            m_DefaultMIMETypes.Add(Strings.Messages.Nl(), StringTable.kP);
            m_DefaultMIMETypes.Add(Strings.Messages.NM(), StringTable.kP);
            m_DefaultMIMETypes.Add(Strings.Messages.Nm(), StringTable.mn);
            m_DefaultMIMETypes.Add(Strings.Messages.NN(), StringTable.mO);
            m_DefaultMIMETypes.Add(Strings.Messages.Nn(), StringTable.mo);
            m_DefaultMIMETypes.Add(Strings.Messages.NO(), StringTable.mO);
            m_DefaultMIMETypes.Add(Strings.Messages.No(), StringTable.mP);
            m_DefaultMIMETypes.Add(Strings.Messages.NP(), StringTable.Li);
            m_DefaultMIMETypes.Add(Strings.Messages.Np(), StringTable.mp);
            m_DefaultMIMETypes.Add(Strings.Messages.NQ(), StringTable.Li);
            m_DefaultMIMETypes.Add(Strings.Messages.Nq(), StringTable.mQ);
            m_DefaultMIMETypes.Add(Strings.Messages.NR(), StringTable.MH);
            m_DefaultMIMETypes.Add(Strings.Messages.Nr(), StringTable.mq);
            m_DefaultMIMETypes.Add(Strings.Messages.NS(), StringTable.mR);
            m_DefaultMIMETypes.Add(Strings.Messages.Ns(), StringTable.MH);
            m_DefaultMIMETypes.Add(Strings.Messages.NT(), StringTable.mr);
            m_DefaultMIMETypes.Add(Strings.Messages.Nt(), StringTable.Mt);
            m_DefaultMIMETypes.Add(Strings.Messages.NU(), StringTable.Kn);
            m_DefaultMIMETypes.Add(Strings.Messages.Nu(), StringTable.mS);
            m_DefaultMIMETypes.Add(Strings.Messages.NV(), StringTable.HV);
            m_DefaultMIMETypes.Add(Strings.Messages.Nv(), StringTable.MH);
            m_DefaultMIMETypes.Add(Strings.Messages.NW(), StringTable.MH);
            m_DefaultMIMETypes.Add(Strings.Messages.Nw(), StringTable.ms);
            m_DefaultMIMETypes.Add(Strings.Messages.NX(), StringTable.mR);
            m_DefaultMIMETypes.Add(Strings.Messages.Nx(), StringTable.mT);
            m_DefaultMIMETypes.Add(Strings.Messages.NY(), StringTable.mR);
            m_DefaultMIMETypes.Add(Strings.Messages.Ny(), StringTable.MH);
            m_DefaultMIMETypes.Add(Strings.Messages.NZ(), StringTable.MH);
            m_DefaultMIMETypes.Add(Strings.Messages.Nz(), StringTable.Mj);
            m_DefaultMIMETypes.Add(Strings.Messages.nA(), StringTable.KP);
            m_DefaultMIMETypes.Add(Strings.Messages.na(), StringTable.Mf);
            m_DefaultMIMETypes.Add(Strings.Messages.nB(), StringTable.MH);
            m_DefaultMIMETypes.Add(Strings.Messages.nb(), StringTable.mt);
            m_DefaultMIMETypes.Add(Strings.Messages.nC(), StringTable.mU);
            m_DefaultMIMETypes.Add(Strings.Messages.nc(), StringTable.Li);
            m_DefaultMIMETypes.Add(Strings.Messages.nD(), StringTable.ej);
            m_DefaultMIMETypes.Add(Strings.Messages.nd(), StringTable.mu);
            m_DefaultMIMETypes.Add(Strings.Messages.nE(), StringTable.mV);
            m_DefaultMIMETypes.Add(Strings.Messages.ne(), StringTable.mv);
            m_DefaultMIMETypes.Add(Strings.Messages.nF(), StringTable.mW);
            m_DefaultMIMETypes.Add(Strings.Messages.nf(), StringTable.eP);
            m_DefaultMIMETypes.Add(Strings.Messages.nG(), StringTable.mV);
            m_DefaultMIMETypes.Add(Strings.Messages.ng(), StringTable.es);
            m_DefaultMIMETypes.Add(Strings.Messages.nH(), StringTable.eo);
            m_DefaultMIMETypes.Add(Strings.Messages.nh(), StringTable.mw);
            m_DefaultMIMETypes.Add(Strings.Messages.nI(), StringTable.mX);
            m_DefaultMIMETypes.Add(Strings.Messages.ni(), StringTable.mx);
            m_DefaultMIMETypes.Add(Strings.Messages.nJ(), StringTable.mY);
            m_DefaultMIMETypes.Add(Strings.Messages.nj(), StringTable.mV);
            m_DefaultMIMETypes.Add(Strings.Messages.nK(), StringTable.eO);
            m_DefaultMIMETypes.Add(Strings.Messages.nk(), StringTable.my);
            m_DefaultMIMETypes.Add(Strings.Messages.nL(), StringTable.my);
            m_DefaultMIMETypes.Add(Strings.Messages.nl(), StringTable.el);
            m_DefaultMIMETypes.Add(Strings.Messages.nM(), StringTable.Hu);
            m_DefaultMIMETypes.Add(Strings.Messages.nm(), StringTable.eo);
            m_DefaultMIMETypes.Add(Strings.Messages.nN(), StringTable.mZ);
            m_DefaultMIMETypes.Add(Strings.Messages.nn(), StringTable.Hu);
            m_DefaultMIMETypes.Add(Strings.Messages.nO(), StringTable.mV);
            m_DefaultMIMETypes.Add(Strings.Messages.no(), StringTable.mV);
            m_DefaultMIMETypes.Add(Strings.Messages.nP(), StringTable.kR);
            m_DefaultMIMETypes.Add(Strings.Messages.np(), StringTable.Hu);
            m_DefaultMIMETypes.Add(Strings.Messages.nQ(), StringTable.mz);
            m_DefaultMIMETypes.Add(Strings.Messages.nq(), StringTable.NA);
            m_DefaultMIMETypes.Add(Strings.Messages.nR(), StringTable.Mj);
            m_DefaultMIMETypes.Add(Strings.Messages.nr(), StringTable.Na);
            m_DefaultMIMETypes.Add(Strings.Messages.nS(), StringTable.NB);
            m_DefaultMIMETypes.Add(Strings.Messages.ns(), StringTable.Na);
            m_DefaultMIMETypes.Add(Strings.Messages.nT(), StringTable.mQ);
            m_DefaultMIMETypes.Add(Strings.Messages.nt(), StringTable.Nb);
            m_DefaultMIMETypes.Add(Strings.Messages.nU(), StringTable.NC);
            m_DefaultMIMETypes.Add(Strings.Messages.nu(), StringTable.ez);
            m_DefaultMIMETypes.Add(Strings.Messages.nV(), StringTable.lH);
            m_DefaultMIMETypes.Add(Strings.Messages.nv(), StringTable.Nc);
            m_DefaultMIMETypes.Add(Strings.Messages.nW(), StringTable.mW);
            // The values FE, jS, ND and FD come from the same StringTable source as the rest, and
            // jS is also the value for the mh key above.
            m_DefaultMIMETypes.Add(Strings.Messages.nw(), StringTable.FE);
            m_DefaultMIMETypes.Add(Strings.Messages.nX(), StringTable.jS);
            m_DefaultMIMETypes.Add(Strings.Messages.nx(), StringTable.ND);
            m_DefaultMIMETypes.Add(Strings.Messages.nY(), StringTable.FD);
            m_DefaultMIMETypes.Add(Strings.Messages.ny(), StringTable.lD);
            m_DefaultMIMETypes.Add(Strings.Messages.nZ(), StringTable.Nd);
            m_DefaultMIMETypes.Add(Strings.Messages.nz(), StringTable.NE);
            m_DefaultMIMETypes.Add(Strings.Messages.OA(), StringTable.Ne);
            m_DefaultMIMETypes.Add(Strings.Messages.Oa(), StringTable.NF);
            m_DefaultMIMETypes.Add(Strings.Messages.OB(), StringTable.Nf);
            m_DefaultMIMETypes.Add(Strings.Messages.Ob(), StringTable.NG);
            m_DefaultMIMETypes.Add(Strings.Messages.OC(), StringTable.Ng);
            m_DefaultMIMETypes.Add(Strings.Messages.Oc(), StringTable.NH);
            m_DefaultMIMETypes.Add(Strings.Messages.OD(), StringTable.Nh);
            m_DefaultMIMETypes.Add(Strings.Messages.Od(), StringTable.NI);
            m_DefaultMIMETypes.Add(Strings.Messages.OE(), StringTable.Ni);
            m_DefaultMIMETypes.Add(Strings.Messages.Oe(), StringTable.NJ);
            m_DefaultMIMETypes.Add(Strings.Messages.OF(), StringTable.NC);
            m_DefaultMIMETypes.Add(Strings.Messages.Of(), StringTable.Nj);
            m_DefaultMIMETypes.Add(Strings.Messages.OG(), StringTable.NC);
            m_DefaultMIMETypes.Add(Strings.Messages.Og(), StringTable.kT);
            m_DefaultMIMETypes.Add(Strings.Messages.OH(), StringTable.le);
            m_DefaultMIMETypes.Add(Strings.Messages.Oh(), StringTable.NK);
            m_DefaultMIMETypes.Add(Strings.Messages.OI(), StringTable.Nk);
            m_DefaultMIMETypes.Add(Strings.Messages.Oi(), StringTable.kT);
            m_DefaultMIMETypes.Add(Strings.Messages.OJ(), StringTable.NL);
            m_DefaultMIMETypes.Add(Strings.Messages.Oj(), StringTable.NK);
            m_DefaultMIMETypes.Add(Strings.Messages.OK(), StringTable.lK);
            m_DefaultMIMETypes.Add(Strings.Messages.Ok(), StringTable.Nl);
            m_DefaultMIMETypes.Add(Strings.Messages.OL(), StringTable.NM);
            m_DefaultMIMETypes.Add(Strings.Messages.Ol(), StringTable.Nm);
            m_DefaultMIMETypes.Add(Strings.Messages.OM(), StringTable.HY);
            m_DefaultMIMETypes.Add(Strings.Messages.Om(), StringTable.NN);
            m_DefaultMIMETypes.Add(Strings.Messages.ON(), StringTable.mg);
            m_DefaultMIMETypes.Add(Strings.Messages.On(), StringTable.Nn);
            m_DefaultMIMETypes.Add(Strings.Messages.OO(), StringTable.HY);
            m_DefaultMIMETypes.Add(Strings.Messages.Oo(), StringTable.NO);
            m_DefaultMIMETypes.Add(Strings.Messages.OP(), StringTable.HY);
            m_DefaultMIMETypes.Add(Strings.Messages.Op(), StringTable.mg);
            m_DefaultMIMETypes.Add(Strings.Messages.OQ(), StringTable.HY);
            m_DefaultMIMETypes.Add(Strings.Messages.Oq(), StringTable.lv);
            m_DefaultMIMETypes.Add(Strings.Messages.OR(), StringTable.Nr);
            m_DefaultMIMETypes.Add(Strings.Messages.Or(), StringTable.NR);
            m_DefaultMIMETypes.Add(Strings.Messages.OS(), StringTable.lv);
            m_DefaultMIMETypes.Add(Strings.Messages.Os(), StringTable.HR);
            m_DefaultMIMETypes.Add(Strings.Messages.OT(), StringTable.mg);
            m_DefaultMIMETypes.Add(Strings.Messages.Ot(), StringTable.NS);
            m_DefaultMIMETypes.Add(Strings.Messages.OU(), StringTable.HR);
            m_DefaultMIMETypes.Add(Strings.Messages.Ou(), StringTable.HR);
            m_DefaultMIMETypes.Add(Strings.Messages.OV(), StringTable.mg);
            m_DefaultMIMETypes.Add(Strings.Messages.Ov(), StringTable.HR);
            m_DefaultMIMETypes.Add(Strings.Messages.OW(), StringTable.HR);
            m_DefaultMIMETypes.Add(Strings.Messages.Ow(), StringTable.lv);
            m_DefaultMIMETypes.Add(Strings.Messages.OX(), StringTable.No);
            m_DefaultMIMETypes.Add(Strings.Messages.Ox(), StringTable.HR);
            m_DefaultMIMETypes.Add(Strings.Messages.OY(), StringTable.HZ);
            m_DefaultMIMETypes.Add(Strings.Messages.Oy(), StringTable.NP);
            m_DefaultMIMETypes.Add(Strings.Messages.OZ(), StringTable.Np);
            m_DefaultMIMETypes.Add(Strings.Messages.Oz(), StringTable.lv);
            m_DefaultMIMETypes.Add(Strings.Messages.oA(), StringTable.NQ);
            m_DefaultMIMETypes.Add(Strings.Messages.oa(), StringTable.Nq);
            // The entries from here on pair the oB through oJ keys with the jf through jn
            // StringTable values, one value per key.
            m_DefaultMIMETypes.Add(Strings.Messages.oB(), StringTable.jf);
            m_DefaultMIMETypes.Add(Strings.Messages.ob(), StringTable.jG);
            m_DefaultMIMETypes.Add(Strings.Messages.oC(), StringTable.jg);
            m_DefaultMIMETypes.Add(Strings.Messages.oc(), StringTable.jH);
            m_DefaultMIMETypes.Add(Strings.Messages.oD(), StringTable.jh);
            m_DefaultMIMETypes.Add(Strings.Messages.od(), StringTable.jI);
            m_DefaultMIMETypes.Add(Strings.Messages.oE(), StringTable.ji);
            m_DefaultMIMETypes.Add(Strings.Messages.oe(), StringTable.jJ);
            m_DefaultMIMETypes.Add(Strings.Messages.oF(), StringTable.jj);
            m_DefaultMIMETypes.Add(Strings.Messages.of(), StringTable.jK);
            m_DefaultMIMETypes.Add(Strings.Messages.oG(), StringTable.jk);
            m_DefaultMIMETypes.Add(Strings.Messages.og(), StringTable.jL);
            m_DefaultMIMETypes.Add(Strings.Messages.oH(), StringTable.jl);
            m_DefaultMIMETypes.Add(Strings.Messages.oh(), StringTable.jM);
            m_DefaultMIMETypes.Add(Strings.Messages.oI(), StringTable.jm);
            m_DefaultMIMETypes.Add(Strings.Messages.oi(), StringTable.jN);
            m_DefaultMIMETypes.Add(Strings.Messages.oJ(), StringTable.jn);
            // This is the key MimeLookup.FindContentType reads when an extension is missing or not
            // found. That lookup succeeds only while the working map still holds this key, which a
            // ReplaceEntries call with a map lacking it would remove.
            m_DefaultMIMETypes.Add(Strings.Messages.oj(), StringTable.eJ);
        }

        // Every call returns the same dictionary instance once it is built.
        return m_DefaultMIMETypes;
    }

    /// <summary>
    /// Builds a second lazily created table whose keys overlap the default table only in part, for
    /// example md, mE and mf, and whose values all come from Strings.Messages, not StringTable.
    /// </summary>
    public static Dictionary<string, string> GetFallbackMappings()
    {
        // Same lazy pattern as GetDefaultMappings: built on the first call with no lock, then the
        // same instance is returned.
        if (m_FallbackMappings == null)
        {
            // The field is assigned before filling, so an Add that throws on a repeated key leaves
            // a partly built table that later calls still return.
            m_FallbackMappings = new Dictionary<string, string>();
            // The md key also appears in the default table, but here it maps to a different kind
            // of value, Strings.Messages.CH() instead of StringTable.es.
            m_FallbackMappings.Add(Strings.Messages.md(), Strings.Messages.CH());
            m_FallbackMappings.Add(Strings.Messages.mE(), Strings.Messages.jk());
            m_FallbackMappings.Add(Strings.Messages.mf(), Strings.Messages.jk());
            m_FallbackMappings.Add(Strings.Messages.me(), Strings.Messages.jk());
            m_FallbackMappings.Add(Strings.Messages.oK(), Strings.Messages.iT());
            m_FallbackMappings.Add(Strings.Messages.mH(), Strings.Messages.jj());
            m_FallbackMappings.Add(Strings.Messages.mc(), Strings.Messages.jj());
            m_FallbackMappings.Add(Strings.Messages.mh(), Strings.Messages.Hg());
            m_FallbackMappings.Add(Strings.Messages.mg(), Strings.Messages.jM());
            m_FallbackMappings.Add(Strings.Messages.mj(), Strings.Messages.jN());
            m_FallbackMappings.Add(Strings.Messages.mi(), Strings.Messages.bx());
            m_FallbackMappings.Add(Strings.Messages.mK(), Strings.Messages.jn());
            m_FallbackMappings.Add(Strings.Messages.ok(), Strings.Messages.oL());
            m_FallbackMappings.Add(Strings.Messages.mk(), Strings.Messages.Ki());
            m_FallbackMappings.Add(Strings.Messages.ol(), Strings.Messages.oM());
            m_FallbackMappings.Add(Strings.Messages.om(), Strings.Messages.bx());
            m_FallbackMappings.Add(Strings.Messages.mp(), Strings.Messages.jR());
            m_FallbackMappings.Add(Strings.Messages.oN(), Strings.Messages.on());
            m_FallbackMappings.Add(Strings.Messages.mo(), Strings.Messages.jQ());
            m_FallbackMappings.Add(Strings.Messages.mm(), Strings.Messages.iO());
            m_FallbackMappings.Add(Strings.Messages.mv(), Strings.Messages.jt());
            m_FallbackMappings.Add(Strings.Messages.mt(), Strings.Messages.jt());
            m_FallbackMappings.Add(Strings.Messages.oO(), Strings.Messages.Ij());
            m_FallbackMappings.Add(Strings.Messages.oo(), Strings.Messages.Ij());
            m_FallbackMappings.Add(Strings.Messages.mr(), Strings.Messages.bx());
            m_FallbackMappings.Add(Strings.Messages.oP(), Strings.Messages.bx());
            m_FallbackMappings.Add(Strings.Messages.ms(), Strings.Messages.bt());
            m_FallbackMappings.Add(Strings.Messages.mT(), Strings.Messages.jT());
            m_FallbackMappings.Add(Strings.Messages.mU(), Strings.Messages.jt());
            m_FallbackMappings.Add(Strings.Messages.my(), Strings.Messages.CH());
            m_FallbackMappings.Add(Strings.Messages.mX(), Strings.Messages.jU());
            m_FallbackMappings.Add(Strings.Messages.mw(), Strings.Messages.bx());
            m_FallbackMappings.Add(Strings.Messages.op(), Strings.Messages.BI());
            // This pair also appears in the default table, so the two tables give the same value
            // for this key.
            m_FallbackMappings.Add(Strings.Messages.NA(), Strings.Messages.Na());
            m_FallbackMappings.Add(Strings.Messages.mz(), Strings.Messages.JU());
            m_FallbackMappings.Add(Strings.Messages.oQ(), Strings.Messages.hC());
            m_FallbackMappings.Add(Strings.Messages.NC(), Strings.Messages.IC());
            m_FallbackMappings.Add(Strings.Messages.Nb(), Strings.Messages.jW());
            m_FallbackMappings.Add(Strings.Messages.Nc(), Strings.Messages.jw());
            m_FallbackMappings.Add(Strings.Messages.NF(), Strings.Messages.jy());
            m_FallbackMappings.Add(Strings.Messages.NH(), Strings.Messages.bJ());
            m_FallbackMappings.Add(Strings.Messages.Ng(), Strings.Messages.ir());
            m_FallbackMappings.Add(Strings.Messages.NG(), Strings.Messages.ir());
            m_FallbackMappings.Add(Strings.Messages.oq(), Strings.Messages.oR());
            m_FallbackMappings.Add(Strings.Messages.Ni(), Strings.Messages.Ic());
            m_FallbackMappings.Add(Strings.Messages.@or(), Strings.Messages.iA());
            m_FallbackMappings.Add(Strings.Messages.oS(), Strings.Messages.iA());
            m_FallbackMappings.Add(Strings.Messages.os(), Strings.Messages.bx());
            m_FallbackMappings.Add(Strings.Messages.oT(), Strings.Messages.bx());
            m_FallbackMappings.Add(Strings.Messages.ot(), Strings.Messages.JH());
            m_FallbackMappings.Add(Strings.Messages.oU(), Strings.Messages.ou());
            m_FallbackMappings.Add(Strings.Messages.oV(), Strings.Messages.ov());
            m_FallbackMappings.Add(Strings.Messages.Nl(), Strings.Messages.Id());
            m_FallbackMappings.Add(Strings.Messages.NM(), Strings.Messages.Id());
            m_FallbackMappings.Add(Strings.Messages.Nk(), Strings.Messages.Id());
            m_FallbackMappings.Add(Strings.Messages.Nm(), Strings.Messages.KC());
            m_FallbackMappings.Add(Strings.Messages.oW(), Strings.Messages.ow());
            m_FallbackMappings.Add(Strings.Messages.oX(), Strings.Messages.ox());
            m_FallbackMappings.Add(Strings.Messages.oY(), Strings.Messages.oy());
            m_FallbackMappings.Add(Strings.Messages.oZ(), Strings.Messages.oy());
            m_FallbackMappings.Add(Strings.Messages.oz(), Strings.Messages.PA());
            m_FallbackMappings.Add(Strings.Messages.Pa(), Strings.Messages.PB());
            m_FallbackMappings.Add(Strings.Messages.Pb(), Strings.Messages.PB());
            m_FallbackMappings.Add(Strings.Messages.Nn(), Strings.Messages.KD());
            m_FallbackMappings.Add(Strings.Messages.PC(), Strings.Messages.bx());
            m_FallbackMappings.Add(Strings.Messages.Pc(), Strings.Messages.bx());
            m_FallbackMappings.Add(Strings.Messages.NT(), Strings.Messages.KG());
            m_FallbackMappings.Add(Strings.Messages.NU(), Strings.Messages.hC());
            m_FallbackMappings.Add(Strings.Messages.Nt(), Strings.Messages.jI());
            m_FallbackMappings.Add(Strings.Messages.Nr(), Strings.Messages.KF());
            m_FallbackMappings.Add(Strings.Messages.Nw(), Strings.Messages.KH());
            m_FallbackMappings.Add(Strings.Messages.PD(), Strings.Messages.ia());
            m_FallbackMappings.Add(Strings.Messages.Nq(), Strings.Messages.ow());
            m_FallbackMappings.Add(Strings.Messages.Pd(), Strings.Messages.ow());
            m_FallbackMappings.Add(Strings.Messages.PE(), Strings.Messages.Et());
            m_FallbackMappings.Add(Strings.Messages.Nz(), Strings.Messages.JY());
            m_FallbackMappings.Add(Strings.Messages.Nx(), Strings.Messages.Kh());
            m_FallbackMappings.Add(Strings.Messages.NZ(), Strings.Messages.hd());
            m_FallbackMappings.Add(Strings.Messages.nA(), Strings.Messages.hd());
            m_FallbackMappings.Add(Strings.Messages.na(), Strings.Messages.JU());
            m_FallbackMappings.Add(Strings.Messages.Ny(), Strings.Messages.Jv());
            m_FallbackMappings.Add(Strings.Messages.Ns(), Strings.Messages.Jv());
            m_FallbackMappings.Add(Strings.Messages.nB(), Strings.Messages.Jv());
            m_FallbackMappings.Add(Strings.Messages.Pe(), Strings.Messages.hd());
            m_FallbackMappings.Add(Strings.Messages.nb(), Strings.Messages.KI());
            m_FallbackMappings.Add(Strings.Messages.PF(), Strings.Messages.ia());
            m_FallbackMappings.Add(Strings.Messages.Pf(), Strings.Messages.jd());
            // Ki is shared by two keys, nC here and mk earlier, so the table maps several keys to
            // a single value, as the default table does.
            m_FallbackMappings.Add(Strings.Messages.nC(), Strings.Messages.Ki());
            m_FallbackMappings.Add(Strings.Messages.PG(), Strings.Messages.Pg());
            m_FallbackMappings.Add(Strings.Messages.PH(), Strings.Messages.FC());
            m_FallbackMappings.Add(Strings.Messages.Ph(), Strings.Messages.FD());
            m_FallbackMappings.Add(Strings.Messages.PI(), Strings.Messages.FE());
            m_FallbackMappings.Add(Strings.Messages.Pi(), Strings.Messages.FF());
            m_FallbackMappings.Add(Strings.Messages.PJ(), Strings.Messages.Fi());
            m_FallbackMappings.Add(Strings.Messages.Pj(), Strings.Messages.FG());
            m_FallbackMappings.Add(Strings.Messages.nd(), Strings.Messages.FH());
            m_FallbackMappings.Add(Strings.Messages.PK(), Strings.Messages.FI());
            m_FallbackMappings.Add(Strings.Messages.Pk(), Strings.Messages.bZ());
            m_FallbackMappings.Add(Strings.Messages.PL(), Strings.Messages.Fe());
            m_FallbackMappings.Add(Strings.Messages.Pl(), Strings.Messages.Fj());
            m_FallbackMappings.Add(Strings.Messages.PM(), Strings.Messages.Fg());
            m_FallbackMappings.Add(Strings.Messages.Pm(), Strings.Messages.Fh());
            m_FallbackMappings.Add(Strings.Messages.PN(), Strings.Messages.FJ());
            m_FallbackMappings.Add(Strings.Messages.nh(), Strings.Messages.Pn());
            m_FallbackMappings.Add(Strings.Messages.PO(), Strings.Messages.Po());
            m_FallbackMappings.Add(Strings.Messages.nl(), Strings.Messages.CA());
            m_FallbackMappings.Add(Strings.Messages.nq(), Strings.Messages.PP());
            m_FallbackMappings.Add(Strings.Messages.Pp(), Strings.Messages.PQ());
            m_FallbackMappings.Add(Strings.Messages.nP(), Strings.Messages.If());
            m_FallbackMappings.Add(Strings.Messages.nJ(), Strings.Messages.Pq());
            m_FallbackMappings.Add(Strings.Messages.nI(), Strings.Messages.PR());
            m_FallbackMappings.Add(Strings.Messages.nn(), Strings.Messages.eJ());
            m_FallbackMappings.Add(Strings.Messages.ng(), Strings.Messages.CH());
            m_FallbackMappings.Add(Strings.Messages.nR(), Strings.Messages.JY());
            m_FallbackMappings.Add(Strings.Messages.nr(), Strings.Messages.Pr());
            m_FallbackMappings.Add(Strings.Messages.ns(), Strings.Messages.KP());
            m_FallbackMappings.Add(Strings.Messages.nt(), Strings.Messages.KQ());
            m_FallbackMappings.Add(Strings.Messages.nS(), Strings.Messages.Kp());
            m_FallbackMappings.Add(Strings.Messages.PS(), Strings.Messages.KP());
            m_FallbackMappings.Add(Strings.Messages.nU(), Strings.Messages.Kq());
            m_FallbackMappings.Add(Strings.Messages.Ps(), Strings.Messages.PT());
            m_FallbackMappings.Add(Strings.Messages.nu(), Strings.Messages.CO());
            m_FallbackMappings.Add(Strings.Messages.nV(), Strings.Messages.iv());
            m_FallbackMappings.Add(Strings.Messages.Pt(), Strings.Messages.ix());
            m_FallbackMappings.Add(Strings.Messages.PU(), Strings.Messages.ix());
            m_FallbackMappings.Add(Strings.Messages.nz(), Strings.Messages.Ks());
            m_FallbackMappings.Add(Strings.Messages.nZ(), Strings.Messages.KS());
            m_FallbackMappings.Add(Strings.Messages.Pu(), Strings.Messages.ia());
            m_FallbackMappings.Add(Strings.Messages.PV(), Strings.Messages.Pv());
            m_FallbackMappings.Add(Strings.Messages.OA(), Strings.Messages.KT());
            m_FallbackMappings.Add(Strings.Messages.PW(), Strings.Messages.Pw());
            m_FallbackMappings.Add(Strings.Messages.PX(), Strings.Messages.Pw());
            m_FallbackMappings.Add(Strings.Messages.Px(), Strings.Messages.Pw());
            m_FallbackMappings.Add(Strings.Messages.PY(), Strings.Messages.Pw());
            m_FallbackMappings.Add(Strings.Messages.Py(), Strings.Messages.CX());
            m_FallbackMappings.Add(Strings.Messages.PZ(), Strings.Messages.CX());
            m_FallbackMappings.Add(Strings.Messages.nX(), Strings.Messages.Hg());
            m_FallbackMappings.Add(Strings.Messages.Pz(), Strings.Messages.bx());
            m_FallbackMappings.Add(Strings.Messages.Oa(), Strings.Messages.pA());
            m_FallbackMappings.Add(Strings.Messages.Oc(), Strings.Messages.Kv());
            m_FallbackMappings.Add(Strings.Messages.pa(), Strings.Messages.pB());
            m_FallbackMappings.Add(Strings.Messages.pb(), Strings.Messages.pC());
            m_FallbackMappings.Add(Strings.Messages.pc(), Strings.Messages.pD());
            m_FallbackMappings.Add(Strings.Messages.pd(), Strings.Messages.pE());
            m_FallbackMappings.Add(Strings.Messages.OD(), Strings.Messages.KW());
            m_FallbackMappings.Add(Strings.Messages.nv(), Strings.Messages.KR());
            m_FallbackMappings.Add(Strings.Messages.Od(), Strings.Messages.Kw());
            m_FallbackMappings.Add(Strings.Messages.pe(), Strings.Messages.pF());
            m_FallbackMappings.Add(Strings.Messages.pf(), Strings.Messages.pG());
            m_FallbackMappings.Add(Strings.Messages.pg(), Strings.Messages.pH());
            m_FallbackMappings.Add(Strings.Messages.ph(), Strings.Messages.pI());
            m_FallbackMappings.Add(Strings.Messages.pi(), Strings.Messages.pJ());
            m_FallbackMappings.Add(Strings.Messages.pj(), Strings.Messages.pK());
            m_FallbackMappings.Add(Strings.Messages.OF(), Strings.Messages.Kq());
            m_FallbackMappings.Add(Strings.Messages.Of(), Strings.Messages.KY());
            m_FallbackMappings.Add(Strings.Messages.OJ(), Strings.Messages.Kz());
            m_FallbackMappings.Add(Strings.Messages.OE(), Strings.Messages.KX());
            m_FallbackMappings.Add(Strings.Messages.Oj(), Strings.Messages.Ky());
            m_FallbackMappings.Add(Strings.Messages.Oh(), Strings.Messages.Ky());
            m_FallbackMappings.Add(Strings.Messages.Oe(), Strings.Messages.jw());
            m_FallbackMappings.Add(Strings.Messages.Og(), Strings.Messages.Ih());
            m_FallbackMappings.Add(Strings.Messages.Oi(), Strings.Messages.Ih());
            m_FallbackMappings.Add(Strings.Messages.pk(), Strings.Messages.pL());
            m_FallbackMappings.Add(Strings.Messages.OG(), Strings.Messages.Kq());
            m_FallbackMappings.Add(Strings.Messages.OK(), Strings.Messages.iy());
            m_FallbackMappings.Add(Strings.Messages.OH(), Strings.Messages.iT());
            m_FallbackMappings.Add(Strings.Messages.Ok(), Strings.Messages.kA());
            m_FallbackMappings.Add(Strings.Messages.pl(), Strings.Messages.pM());
            m_FallbackMappings.Add(Strings.Messages.pm(), Strings.Messages.iG());
            m_FallbackMappings.Add(Strings.Messages.Om(), Strings.Messages.pN());
            m_FallbackMappings.Add(Strings.Messages.pn(), Strings.Messages.pO());
            m_FallbackMappings.Add(Strings.Messages.po(), Strings.Messages.IS());
            m_FallbackMappings.Add(Strings.Messages.pP(), Strings.Messages.GV());
            m_FallbackMappings.Add(Strings.Messages.pp(), Strings.Messages.pQ());
            m_FallbackMappings.Add(Strings.Messages.pq(), Strings.Messages.pR());
            m_FallbackMappings.Add(Strings.Messages.pr(), Strings.Messages.JJ());
            m_FallbackMappings.Add(Strings.Messages.pS(), Strings.Messages.Gv());
            m_FallbackMappings.Add(Strings.Messages.ps(), Strings.Messages.Jj());
            m_FallbackMappings.Add(Strings.Messages.pT(), Strings.Messages.GW());
            m_FallbackMappings.Add(Strings.Messages.pt(), Strings.Messages.pU());
            m_FallbackMappings.Add(Strings.Messages.pu(), Strings.Messages.pV());
            m_FallbackMappings.Add(Strings.Messages.Op(), Strings.Messages.iG());
            m_FallbackMappings.Add(Strings.Messages.pv(), Strings.Messages.pW());
            m_FallbackMappings.Add(Strings.Messages.OX(), Strings.Messages.kD());
            m_FallbackMappings.Add(Strings.Messages.pw(), Strings.Messages.gQ());
            m_FallbackMappings.Add(Strings.Messages.pX(), Strings.Messages.gQ());
            m_FallbackMappings.Add(Strings.Messages.Ou(), Strings.Messages.ef());
            m_FallbackMappings.Add(Strings.Messages.OS(), Strings.Messages.JK());
            m_FallbackMappings.Add(Strings.Messages.Oy(), Strings.Messages.kd());
            m_FallbackMappings.Add(Strings.Messages.Ow(), Strings.Messages.JK());
            m_FallbackMappings.Add(Strings.Messages.OZ(), Strings.Messages.kE());
            m_FallbackMappings.Add(Strings.Messages.px(), Strings.Messages.pY());
            // Last entry: the oa key from the default table, mapped here to Strings.Messages.gt().
            m_FallbackMappings.Add(Strings.Messages.oa(), Strings.Messages.gt());
        }

        // Later calls return the same instance, so a change made by any caller is kept for the
        // life of the process.
        return m_FallbackMappings;
    }
}
