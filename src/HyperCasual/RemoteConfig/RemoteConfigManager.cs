/*
 * Serves remote config values and drives fetching, scene binding and a one-shot A/B test fetch.
 * Init runs once, resets the A/B state and hooks application quit to ActivateFetched. Scene
 * registration reflects over components on the active scene's root objects, caches member arrays
 * per type, stores one binding per attribute key, then calls SetDefaults. The TimeSpan FetchAsync
 * overloads and all FetchAsyncAndActivateFetched overloads end in the private Fetch with the
 * serialized timeout. The A/B path moves from Idle through Fetching to Fetched or Error, and later
 * listeners are answered from that stored outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HyperCasual.RemoteConfig {
    /// <summary>
    /// This class provides the access to remote config.
    /// </summary>
    public partial class RemoteConfigManager : SettingsObject<RemoteConfigManager>, IInitializable {
        /// <summary>
        /// Twelve hours; only the initial value of the serialized field, which the settings asset
        /// can override.
        /// </summary>
        private static readonly UnityTimeSpan DefaultCacheExpiration = UnityTimeSpan.CreateFromTotalHours(12f);
        /// <summary>
        /// Thirty seconds; used whenever a caller gives no explicit timeout.
        /// </summary>
        private static readonly UnityTimeSpan DefaultTimeout = UnityTimeSpan.CreateFromTotalSeconds(30f);

        [SerializeField]
        private UnityTimeSpan cacheExpiration = DefaultCacheExpiration;

        [SerializeField]
        private UnityTimeSpan timeout = DefaultTimeout;

        /// <summary>
        /// When false, FetchAsyncAndActivateForABTest returns at once and the A/B state stays Idle.
        /// </summary>
        [SerializeField] bool isABTesting = false;
        [SerializeField] bool isABTestingForAdMediation = false;

        /// <summary>
        /// The remote config key for the ad mediation A/B test.
        /// </summary>
        public const string KeyForAdMediation = "ad_mediation";

        Dictionary<string, object> defaults = new Dictionary<string, object>();
        /// <summary>
        /// Keyed by config key, so two members that resolve to the same key leave only the one
        /// scanned last.
        /// </summary>
        Dictionary<string, RemoteConfigBinding> remoteConfigBindings = new Dictionary<string, RemoteConfigBinding>();
        /// <summary>
        /// Filled on the first scan of a component type, so later scans of that type skip GetFields
        /// and GetProperties.
        /// </summary>
        Dictionary<Type, RemoteConfigMemberInfoPackage> remoteConfigMemberInfoPerType = new Dictionary<Type, RemoteConfigMemberInfoPackage>();

        [SerializeField] bool isForcedDebugMode = false;

        public bool IsABTesting {
            get {
                return this.isABTesting;
            }
        }

        public bool IsABTestingForAdMediation {
            get {
                return this.isABTestingForAdMediation;
            }
        }

        public void Init() {
            // IsInitialized guards the whole body, so a second Init neither resets the A/B state
            // nor adds a second quit listener.
            if (this.IsInitialized) {
                return;
            }
            this.IsInitialized = true;

            // The A/B fields are NonSerialized and not kept in the asset, so Idle is set
            // explicitly here to let the A/B fetch start.
            this.fetchStateForABTest = FetchStateForABTest.Idle;
            this.SetForDebug();

            // auto ActivateFetched() when application quits.
            ApplicationStatusDetector.Instance.OnQuit.AddListener(() => {
                this.ActivateFetched();
            });
        }

        private void SetForDebug() {
            // Continues only when the build is a debug build and isForcedDebugMode is set; either
            // one false returns.
            if (!Debug.isDebugBuild || !this.isForcedDebugMode) {
                return;
            }
        }

        /// <summary>
        /// Bind RemoteConfigValueAttribute attached fields and properties to remote config keys.
        /// 
        /// This method does the following:
        /// 1. find RemoteConfigValueAttribute attached fields and properties in the components of the root objects of the active scene
        /// 2. for each of them, find specfied remote config key (the member name if none is given)
        /// 3. create RemoteConfigBinding object binding a remote config key to the member
        /// 4. register all RemoteConfigBindings as remote config defaults
        /// </summary>
        /// <remarks>
        /// call this method on Start()
        /// </remarks>
        public void RegisterRemoteConfigValuesInCurrentScene() {
            // Only the active scene is scanned, so other loaded scenes need their own registration
            // path.
            var scene = SceneManager.GetActiveScene();
            this.RegisterRemoteConfigValuesInScene(scene);
        }

        private void RegisterRemoteConfigValuesInScene(Scene scene) {

            // GetComponents reads only the root objects themselves, so behaviours on child objects
            // are not scanned.
            var allComponentsInScene = scene.GetRootGameObjects()
                .SelectMany(go => go.GetComponents<MonoBehaviour>());

            foreach (var component in allComponentsInScene) {
                var componentType = component.GetType();
                RemoteConfigMemberInfoPackage remoteConfigMemberInfoPackage;
                this.remoteConfigMemberInfoPerType.TryGetValue(componentType, out remoteConfigMemberInfoPackage);
                FieldInfo[] allFieldsInComponent;
                PropertyInfo[] allPropertiesInComponent;
                if (remoteConfigMemberInfoPackage != null) {
                    allFieldsInComponent = remoteConfigMemberInfoPackage.fieldInfo;
                    allPropertiesInComponent = remoteConfigMemberInfoPackage.propertyInfo;
                } else {
                    // Widen to members including private member
                    allFieldsInComponent = componentType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    // With these flags, static members are left out, and private members declared
                    // in base classes are not returned.
                    allPropertiesInComponent = componentType.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

                    // Caches every member, not only attributed ones; the attribute filter runs
                    // again on each scan.
                    this.remoteConfigMemberInfoPerType[componentType] = new RemoteConfigMemberInfoPackage(allFieldsInComponent, allPropertiesInComponent);
                }

                foreach (var fieldInfo in allFieldsInComponent) {
                    // AllowMultiple is false on the attribute, so at most one instance is found
                    // and attributes[0] is the only candidate.
                    var attributes = fieldInfo.GetCustomAttributes(typeof(RemoteConfigValueAttribute), true);
                    if (attributes.Length == 0) {
                        continue;
                    }
                    var targetValueAttribute = attributes[0] as RemoteConfigValueAttribute;
                    // A null key falls back to the member name: [RemoteConfigValue] on a field
                    // speed gives the key speed, while [RemoteConfigValue("player_speed")] gives
                    // player_speed.
                    var key = targetValueAttribute.Key ?? fieldInfo.Name;
                    var binding = RemoteConfigBindingFactory.Create(key, component, fieldInfo);
                    this.remoteConfigBindings[key] = binding;
                }

                foreach (var propertyInfo in allPropertiesInComponent) {
                    var attributes = propertyInfo.GetCustomAttributes(typeof(RemoteConfigValueAttribute), true);
                    if (attributes.Length == 0) {
                        continue;
                    }
                    var targetValueAttribute = attributes[0] as RemoteConfigValueAttribute;
                    var key = targetValueAttribute.Key ?? propertyInfo.Name;
                    var binding = RemoteConfigBindingFactory.Create(key, component, propertyInfo);
                    this.remoteConfigBindings[key] = binding;
                }
            }

            // Called once after every component is scanned, not per binding.
            this.SetDefaults();
        }

        public class RemoteConfigMemberInfoPackage {
            public FieldInfo[] fieldInfo;
            public PropertyInfo[] propertyInfo;

            public RemoteConfigMemberInfoPackage(FieldInfo[] fieldInfo, PropertyInfo[] propertyInfo) {
                this.fieldInfo = fieldInfo;
                this.propertyInfo = propertyInfo;
            }
        }

        private void SetDefaults() {
        }

        /// <summary>
        /// Debug builds get a zero expiration, so a cached value never counts as fresh; a release
        /// build returns the serialized value, twelve hours unless changed.
        /// </summary>
        private TimeSpan GetCacheExpiration() {
            if (Debug.isDebugBuild) {
                return TimeSpan.Zero;
            }

            return this.cacheExpiration.ToTimeSpan();
        }

        public void FetchAsync(Action<Error> fetched = null) {
        }

        /// <summary>
        /// same as fetchAsync() except that you can specify custom cache expiration time explicitly
        /// </summary>
        public void FetchAsync(TimeSpan cacheExpiration, Action<Error> fetched = null) {
            // Takes the timeout from the serialized field.
            this.Fetch(cacheExpiration, fetched, timeout.ToTimeSpan());
        }

        /// <summary>
        /// same as fetchAsync() except that you can specify custom cache expiration time explicitly and timeouts.
        /// </summary>
        public void FetchAsync(TimeSpan cacheExpiration, TimeSpan timeout, Action<Error> fetched = null) {
            this.Fetch(cacheExpiration, fetched, timeout);
        }

        /// <summary>
        /// Fetch values with the default cache expiration time and apply the fetched values.
        /// </summary>
        public void FetchAsyncAndActivateFetched(Action<bool> activated = null) {
            // Fills in both the cache expiration and, in the next overload, the serialized
            // timeout.
            this.FetchAsyncAndActivateFetched(this.GetCacheExpiration(), activated);
        }

        /// <summary>
        /// same as fetchAndActivateFetched(), except that you can specify custom cache expiration time explicitly.
        /// </summary>
        public void FetchAsyncAndActivateFetched(TimeSpan cacheExpiration, Action<bool> activated = null) {
            this.FetchAsyncAndActivateFetched(cacheExpiration, timeout.ToTimeSpan(), activated);
        }

        public void FetchAsyncAndActivateFetched(TimeSpan cacheExpiration, TimeSpan timeout, Action<bool> activated = null) {
            // The fetch error is not consulted: ActivateFetched runs either way and activated
            // receives its return value, which by its summary is true on error.
            this.Fetch(cacheExpiration, (error) => {
                var hasError = this.ActivateFetched();
                if (activated != null) {
                    activated.Invoke(hasError);
                }
            }, timeout);
        }

        private void Fetch(TimeSpan cacheExpiration, Action<Error> fetched, TimeSpan timeout) {
        }

        /// <summary>
        /// Apply the fetched values.
        /// Returns true if any error case, otherwise false.
        /// </summary>
        public bool ActivateFetched() {
            return true;
        }

        #region AB Test

        delegate void FetchedEventHandler(Error error);

        event FetchedEventHandler onFetchedForABTest;
        [NonSerialized]
        Error errorOnFetchedForABTest;

        [NonSerialized]
        FetchStateForABTest fetchStateForABTest;

        /// <summary>
        /// Only Init sets Idle, so once a fetch has started, whether it is still running or has
        /// ended, later FetchAsyncAndActivateForABTest calls return early.
        /// </summary>
        enum FetchStateForABTest {
            Idle,
            Fetching,
            Fetched,
            Error
        }

        public void FetchAsyncAndActivateForABTest() {
            var cacheExpiration = GetCacheExpiration();
            this.FetchAsyncAndActivateForABTest(cacheExpiration);
        }

        public void FetchAsyncAndActivateForABTest(TimeSpan cacheExpiration) {
            if (!this.isABTesting) {
                return;
            }

            // Blocks a second fetch while one is running or after one has finished.
            if (this.fetchStateForABTest != FetchStateForABTest.Idle) {
                return;
            }
            this.fetchStateForABTest = FetchStateForABTest.Fetching;

            this.Fetch(cacheExpiration, (Error error) => {
                if (error == Error.None) {
                    // The state becomes Fetched before the event is raised, so a handler that adds
                    // a listener from inside the event has it answered at once.
                    this.fetchStateForABTest = FetchStateForABTest.Fetched;
                    this.ActivateFetched();
                    if (this.onFetchedForABTest != null) {
                        this.onFetchedForABTest(Error.None);
                    }
                } else {
                    // The error is stored before the event is raised, so listeners added from
                    // inside the handler see it.
                    this.fetchStateForABTest = FetchStateForABTest.Error;
                    this.errorOnFetchedForABTest = error;
                    if (this.onFetchedForABTest != null) {
                        this.onFetchedForABTest(error);
                    }
                }
            }, timeout.ToTimeSpan());
        }

        public void AddFetchedForABTestEventListener(Action onSuccess, Action<Error> onFailure) {
            if (onSuccess == null || onFailure == null) {
                Debug.LogError("Actions must not be null.");
                return;
            }

            // Error and Fetched answer at once from stored state, while Idle and Fetching
            // subscribe so the pair fires when the fetch callback runs.
            switch (this.fetchStateForABTest) {
                case FetchStateForABTest.Error:
                    onFailure(errorOnFetchedForABTest);
                    break;

                case FetchStateForABTest.Fetched:
                    onSuccess();
                    break;

                default:
                    // Wraps both actions into one delegate; no reference is kept, so this
                    // subscription cannot be removed later.
                    var handler = new FetchedEventHandler((e) => {
                        if (e == Error.None) {
                            onSuccess();
                        } else {
                            onFailure(e);
                        }
                    });

                    this.onFetchedForABTest += handler;
                    break;
            }
        }

        #endregion // AB Test
    }
}
