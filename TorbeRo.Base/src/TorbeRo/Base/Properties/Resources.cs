/*
 * Gives typed, read-only access to the strings embedded in this assembly under the base name
 * TorbeRo.Base.Properties.Resources. One ResourceManager is built lazily on first use and shared
 * by every property, and each property passes its own key plus the Culture override to GetString.
 * The text returned therefore depends on the culture in effect at the moment of the read, not at
 * startup. Code that wants a particular language sets Culture before reading; leaving it null lets
 * ResourceManager use the calling thread's current UI culture.
 */
namespace TorbeRo.Base.Properties {
    /// <summary>
    /// With Just My Code enabled, DebuggerNonUserCode lets the debugger step over these getters,
    /// and GeneratedCode marks the class as produced by the strongly typed resource builder.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        /// <summary>
        /// Shared manager that stays null until the ResourceManager getter first runs; after that
        /// it is reused by every lookup and never replaced.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Culture override handed to every GetString call; while it is null, ResourceManager uses
        /// the current thread's UI culture for each lookup.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        /// <summary>
        /// There is no instance state, since every member is static; the internal constructor keeps
        /// creation inside this assembly.
        /// </summary>
        internal Resources() {
        }
        /// <summary>
        /// EditorBrowsable Advanced hides this member from default IntelliSense lists, but any code
        /// in the assembly can still use it normally.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            // Only this getter creates the manager, and every string property goes through it, so
            // whichever string is read first pays the construction cost.
            get {
                // ReferenceEquals tests the reference directly, without going through any equality
                // operator.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The manager looks for resources with this base name in this class's assembly
                    // and in satellite assemblies keyed by culture name. If no neutral resources
                    // under that name can be found, the first GetString call throws
                    // MissingManifestResourceException instead of returning null.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TorbeRo.Base.Properties.Resources", typeof(Resources).Assembly);
                    // Stored once, so later reads skip construction and return the same instance.
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        /// <summary>
        /// Setting this changes the language of every string property read afterwards. Strings
        /// already fetched keep their text, and setting it back to null returns to the thread's UI
        /// culture.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            // Null from this getter means no override is set, not that a lookup failed.
            get {
                return resourceCulture;
            }
            // The backing field is a single static shared by all threads, so a value set on one
            // thread changes the lookups made on every other thread too.
            set {
                // Assigning CultureInfo.InvariantCulture makes lookups use the neutral resources
                // directly, skipping any satellite assembly.
                resourceCulture = value;
            }
        }
        /// <summary>
        /// Each string property does a fresh lookup on every read and keeps nothing itself, so a
        /// change to Culture takes effect on the next read.
        /// </summary>
        internal static string strAccessKeyIDCannotBeBlank {
            get {
                // If the key exists in no culture's resources, GetString returns null rather than
                // throwing, so callers that format or concatenate the result must allow for null.
                return ResourceManager.GetString("strAccessKeyIDCannotBeBlank", resourceCulture);
            }
        }
        /// <summary>
        /// Lookup uses the exact literal and is case sensitive while the manager's IgnoreCase stays
        /// false, as it does here, so strActivationFailed and strActivationfailed would be
        /// different entries.
        /// </summary>
        internal static string strActivationFailed {
            get {
                // The first read in a given culture loads that culture's resource set, and later
                // reads of any property in the same culture reuse it.
                return ResourceManager.GetString("strActivationFailed", resourceCulture);
            }
        }
        internal static string strActivationFailed_InvalidEmail {
            get {
                return ResourceManager.GetString("strActivationFailed_InvalidEmail", resourceCulture);
            }
        }
        /// <summary>
        /// As far as lookup goes, strActivationFailed, strActivationFailed2 and
        /// strActivationFailed3 are unrelated to each other; each must exist on its own in every
        /// resource file that translates it.
        /// </summary>
        internal static string strActivationFailed2 {
            get {
                return ResourceManager.GetString("strActivationFailed2", resourceCulture);
            }
        }
        /// <summary>
        /// Only the string literal reaches the resource file. Renaming this property leaves the
        /// lookup unchanged, while editing the literal alone points it at a different entry.
        /// </summary>
        internal static string strActivationFailed3 {
            get {
                return ResourceManager.GetString("strActivationFailed3", resourceCulture);
            }
        }
        internal static string strActivationFailedResetLimit {
            get {
                return ResourceManager.GetString("strActivationFailedResetLimit", resourceCulture);
            }
        }
        /// <summary>
        /// If the entry stored under a key is not a string, GetString throws
        /// InvalidOperationException instead of converting it.
        /// </summary>
        internal static string strActivationLicenseExpired {
            get {
                return ResourceManager.GetString("strActivationLicenseExpired", resourceCulture);
            }
        }
        /// <summary>
        /// strAllUsers and strAllUsersDescription are looked up separately, so a translation that
        /// supplies only one of them gives translated text for that one and neutral text for the
        /// other.
        /// </summary>
        internal static string strAllUsers {
            get {
                return ResourceManager.GetString("strAllUsers", resourceCulture);
            }
        }
        internal static string strAllUsersDescription {
            get {
                return ResourceManager.GetString("strAllUsersDescription", resourceCulture);
            }
        }
        /// <summary>
        /// With Culture left null, two threads with different UI cultures can get different text
        /// from this same property at the same moment.
        /// </summary>
        internal static string strAuthenticatedUsers {
            get {
                return ResourceManager.GetString("strAuthenticatedUsers", resourceCulture);
            }
        }
        internal static string strAuthenticatedUsersDescription {
            get {
                return ResourceManager.GetString("strAuthenticatedUsersDescription", resourceCulture);
            }
        }
        internal static string strBucketNameIsNotValidforVHost {
            // Apart from creating the shared manager the first time, reading this property changes
            // no state.
            get {
                return ResourceManager.GetString("strBucketNameIsNotValidforVHost", resourceCulture);
            }
        }
        /// <summary>
        /// strByte here, strKByte, strMByte and strGByte below, and strBytes, strKB, strMB, strGB
        /// and strTB near the end are all separate keys; no lookup substitutes one for another.
        /// </summary>
        internal static string strByte {
            get {
                return ResourceManager.GetString("strByte", resourceCulture);
            }
        }
        /// <summary>
        /// A null Culture is resolved on each call, so changing the thread's CurrentUICulture
        /// during a run also changes the results of later reads.
        /// </summary>
        internal static string strByteCountMustBeMoreZero {
            get {
                return ResourceManager.GetString("strByteCountMustBeMoreZero", resourceCulture);
            }
        }
        internal static string strChunkSizeMustBeMoreZero {
            get {
                return ResourceManager.GetString("strChunkSizeMustBeMoreZero", resourceCulture);
            }
        }
        internal static string strConstructorNameCannotBeEmpty {
            get {
                return ResourceManager.GetString("strConstructorNameCannotBeEmpty", resourceCulture);
            }
        }
        /// <summary>
        /// The _0 suffix is simply part of the key text and has no meaning to the lookup.
        /// </summary>
        internal static string strErrFailedToParseEncryptionHeader_0 {
            get {
                return ResourceManager.GetString("strErrFailedToParseEncryptionHeader_0", resourceCulture);
            }
        }
        internal static string strErrorInLicenseActivation {
            get {
                return ResourceManager.GetString("strErrorInLicenseActivation", resourceCulture);
            }
        }
        internal static string strErrParseBool {
            get {
                return ResourceManager.GetString("strErrParseBool", resourceCulture);
            }
        }
        internal static string strErrParseComment {
            get {
                return ResourceManager.GetString("strErrParseComment", resourceCulture);
            }
        }
        /// <summary>
        /// Each read repeats the lookup, so a caller that uses the text many times in a loop can
        /// read it once and reuse it, at the cost of missing a later Culture change.
        /// </summary>
        internal static string strErrParseNull {
            get {
                return ResourceManager.GetString("strErrParseNull", resourceCulture);
            }
        }
        internal static string strErrParseUndefined {
            get {
                return ResourceManager.GetString("strErrParseUndefined", resourceCulture);
            }
        }
        /// <summary>
        /// The literal must match the resource entry character for character; changing it here
        /// without changing the entry makes this getter return null.
        /// </summary>
        internal static string strFaildParseACL {
            get {
                return ResourceManager.GetString("strFaildParseACL", resourceCulture);
            }
        }
        internal static string strFaildParseACLPrincipal {
            get {
                return ResourceManager.GetString("strFaildParseACLPrincipal", resourceCulture);
            }
        }
        internal static string strFaildParseLocationConstraint {
            get {
                return ResourceManager.GetString("strFaildParseLocationConstraint", resourceCulture);
            }
        }
        internal static string strFailedParseBucket {
            get {
                return ResourceManager.GetString("strFailedParseBucket", resourceCulture);
            }
        }
        internal static string strFailedParseBucketLogging {
            get {
                return ResourceManager.GetString("strFailedParseBucketLogging", resourceCulture);
            }
        }
        /// <summary>
        /// The value is known only at run time, so it cannot be used where C# requires a constant,
        /// such as an attribute argument or a case label.
        /// </summary>
        internal static string strFailedParseContents {
            get {
                return ResourceManager.GetString("strFailedParseContents", resourceCulture);
            }
        }
        internal static string strFailedParseCopyObjectResult {
            get {
                return ResourceManager.GetString("strFailedParseCopyObjectResult", resourceCulture);
            }
        }
        internal static string strFailedParseDistribution {
            get {
                return ResourceManager.GetString("strFailedParseDistribution", resourceCulture);
            }
        }
        internal static string strFailedParseDistributionConfig {
            get {
                return ResourceManager.GetString("strFailedParseDistributionConfig", resourceCulture);
            }
        }
        internal static string strFailedParseDistributionList {
            get {
                return ResourceManager.GetString("strFailedParseDistributionList", resourceCulture);
            }
        }
        internal static string strFailedParsListBucketResult {
            get {
                return ResourceManager.GetString("strFailedParsListBucketResult", resourceCulture);
            }
        }
        internal static string strFormaMD5MisMatch {
            get {
                return ResourceManager.GetString("strFormaMD5MisMatch", resourceCulture);
            }
        }
        /// <summary>
        /// The getter returns the raw resource text; filling in any placeholders, for example with
        /// string.Format, is left to the caller.
        /// </summary>
        internal static string strFormatBucketMustExist {
            get {
                return ResourceManager.GetString("strFormatBucketMustExist", resourceCulture);
            }
        }
        /// <summary>
        /// If a caller uses this text as a string.Format format string, any literal braces in the
        /// entry must be doubled, or a FormatException is thrown at that call.
        /// </summary>
        internal static string strFormatByteLenthMisMatch {
            get {
                return ResourceManager.GetString("strFormatByteLenthMisMatch", resourceCulture);
            }
        }
        internal static string strFormatCannotParseString {
            get {
                return ResourceManager.GetString("strFormatCannotParseString", resourceCulture);
            }
        }
        internal static string strFormatFieldNotFound {
            get {
                return ResourceManager.GetString("strFormatFieldNotFound", resourceCulture);
            }
        }
        internal static string strFormatInvalidCannedACl {
            get {
                return ResourceManager.GetString("strFormatInvalidCannedACl", resourceCulture);
            }
        }
        /// <summary>
        /// None of these properties has a setter; at run time the text can be steered only through
        /// Culture, and its content comes only from the resource files.
        /// </summary>
        internal static string strFormatInvalidChunkSize {
            get {
                return ResourceManager.GetString("strFormatInvalidChunkSize", resourceCulture);
            }
        }
        internal static string strFormatInvalidChunkSizekB {
            get {
                return ResourceManager.GetString("strFormatInvalidChunkSizekB", resourceCulture);
            }
        }
        internal static string strFormatInvalidClosingJsonType {
            get {
                return ResourceManager.GetString("strFormatInvalidClosingJsonType", resourceCulture);
            }
        }
        /// <summary>
        /// Strings are immutable, so nothing a caller does with the returned text can change what
        /// later reads of this property return.
        /// </summary>
        internal static string strFormatInvalidHeaderValue {
            get {
                return ResourceManager.GetString("strFormatInvalidHeaderValue", resourceCulture);
            }
        }
        internal static string strFormatInvalidMethod {
            get {
                return ResourceManager.GetString("strFormatInvalidMethod", resourceCulture);
            }
        }
        internal static string strFormatLogBucjetDifferentDataCenter {
            get {
                return ResourceManager.GetString("strFormatLogBucjetDifferentDataCenter", resourceCulture);
            }
        }
        /// <summary>
        /// Example: with Culture set to fr-FR, a key missing from the fr-FR resources is looked up
        /// in fr and then in the neutral resources, and null comes back only if all three lack it.
        /// </summary>
        internal static string strGByte {
            get {
                return ResourceManager.GetString("strGByte", resourceCulture);
            }
        }
        internal static string strGenerateMapIsNotImplenented {
            get {
                return ResourceManager.GetString("strGenerateMapIsNotImplenented", resourceCulture);
            }
        }
        internal static string strImpossibleSetRequestPayProperly {
            get {
                return ResourceManager.GetString("strImpossibleSetRequestPayProperly", resourceCulture);
            }
        }
        internal static string strIndentMustBeGreaterZero {
            get {
                return ResourceManager.GetString("strIndentMustBeGreaterZero", resourceCulture);
            }
        }
        internal static string strInvalidDecryptionPassword {
            get {
                return ResourceManager.GetString("strInvalidDecryptionPassword", resourceCulture);
            }
        }
        internal static string strInvalidDecryptionPassword_0 {
            get {
                return ResourceManager.GetString("strInvalidDecryptionPassword_0", resourceCulture);
            }
        }
        /// <summary>
        /// Culture is process-wide static state, so tests that change it should restore it
        /// afterwards, or later tests will read strings in the changed language.
        /// </summary>
        internal static string strInvalidJSONToken {
            get {
                return ResourceManager.GetString("strInvalidJSONToken", resourceCulture);
            }
        }
        internal static string strInvalidJSpropertyIDChar {
            get {
                return ResourceManager.GetString("strInvalidJSpropertyIDChar", resourceCulture);
            }
        }
        internal static string strInvalidPropertyIdentifier {
            get {
                return ResourceManager.GetString("strInvalidPropertyIdentifier", resourceCulture);
            }
        }
        internal static string strInvalidState {
            get {
                return ResourceManager.GetString("strInvalidState", resourceCulture);
            }
        }
        internal static string strInvalidXMLOperation {
            get {
                return ResourceManager.GetString("strInvalidXMLOperation", resourceCulture);
            }
        }
        internal static string strKByte {
            get {
                return ResourceManager.GetString("strKByte", resourceCulture);
            }
        }
        /// <summary>
        /// Passing resourceCulture as the second argument is what makes every property honour the
        /// Culture override; the one-argument GetString would ignore it.
        /// </summary>
        internal static string strLogDelivery {
            get {
                return ResourceManager.GetString("strLogDelivery", resourceCulture);
            }
        }
        internal static string strLogDeliveryDescription {
            get {
                return ResourceManager.GetString("strLogDeliveryDescription", resourceCulture);
            }
        }
        internal static string strMByte {
            get {
                return ResourceManager.GetString("strMByte", resourceCulture);
            }
        }
        internal static string strNoMapFileProvided {
            get {
                return ResourceManager.GetString("strNoMapFileProvided", resourceCulture);
            }
        }
        internal static string strNotChunkedFile {
            get {
                return ResourceManager.GetString("strNotChunkedFile", resourceCulture);
            }
        }
        internal static string strNotChunkMap {
            get {
                return ResourceManager.GetString("strNotChunkMap", resourceCulture);
            }
        }
        internal static string strNotChunkName {
            get {
                return ResourceManager.GetString("strNotChunkName", resourceCulture);
            }
        }
        internal static string strNoTokenToClose {
            get {
                return ResourceManager.GetString("strNoTokenToClose", resourceCulture);
            }
        }
        internal static string strNoTokenToCloseForType {
            get {
                return ResourceManager.GetString("strNoTokenToCloseForType", resourceCulture);
            }
        }
        internal static string strNoTypeForToken {
            get {
                return ResourceManager.GetString("strNoTypeForToken", resourceCulture);
            }
        }
        internal static string strOnlyWhiteSpace {
            get {
                return ResourceManager.GetString("strOnlyWhiteSpace", resourceCulture);
            }
        }
        internal static string strPowerShell20Required {
            get {
                return ResourceManager.GetString("strPowerShell20Required", resourceCulture);
            }
        }
        internal static string strReader {
            get {
                return ResourceManager.GetString("strReader", resourceCulture);
            }
        }
        internal static string strRequestTooSkewedException {
            get {
                return ResourceManager.GetString("strRequestTooSkewedException", resourceCulture);
            }
        }
        internal static string strRootDirDoesNotExist {
            get {
                return ResourceManager.GetString("strRootDirDoesNotExist", resourceCulture);
            }
        }
        internal static string strSecretAccessKeyCannotBeBlank {
            get {
                return ResourceManager.GetString("strSecretAccessKeyCannotBeBlank", resourceCulture);
            }
        }
        internal static string strStreamIsreadOnly {
            get {
                return ResourceManager.GetString("strStreamIsreadOnly", resourceCulture);
            }
        }
        /// <summary>
        /// GetString does no trimming or other processing, so leading or trailing whitespace in an
        /// entry is returned exactly as stored.
        /// </summary>
        internal static string strSyncCallWillDeadlockUI {
            get {
                return ResourceManager.GetString("strSyncCallWillDeadlockUI", resourceCulture);
            }
        }
        internal static string strTextWriter {
            get {
                return ResourceManager.GetString("strTextWriter", resourceCulture);
            }
        }
        internal static string strTheStreamWasRewinded {
            get {
                return ResourceManager.GetString("strTheStreamWasRewinded", resourceCulture);
            }
        }
        internal static string strUnableDeleteDistribution {
            get {
                return ResourceManager.GetString("strUnableDeleteDistribution", resourceCulture);
            }
        }
        internal static string strUnclosedQuotedProperty {
            get {
                return ResourceManager.GetString("strUnclosedQuotedProperty", resourceCulture);
            }
        }
        internal static string strUnexpectedCaharacter {
            get {
                return ResourceManager.GetString("strUnexpectedCaharacter", resourceCulture);
            }
        }
        internal static string strUnexpectedCharacterParseValue {
            get {
                return ResourceManager.GetString("strUnexpectedCharacterParseValue", resourceCulture);
            }
        }
        internal static string strUnexpectedEnd {
            get {
                return ResourceManager.GetString("strUnexpectedEnd", resourceCulture);
            }
        }
        internal static string strUnexpectedJSONTypeEncountered {
            get {
                return ResourceManager.GetString("strUnexpectedJSONTypeEncountered", resourceCulture);
            }
        }
        internal static string strUnexpectedState {
            get {
                return ResourceManager.GetString("strUnexpectedState", resourceCulture);
            }
        }
        internal static string strUnexpectedTypeEnd {
            get {
                return ResourceManager.GetString("strUnexpectedTypeEnd", resourceCulture);
            }
        }
        internal static string strUnknownJsonType {
            get {
                return ResourceManager.GetString("strUnknownJsonType", resourceCulture);
            }
        }
        internal static string strUnterminatedString {
            get {
                return ResourceManager.GetString("strUnterminatedString", resourceCulture);
            }
        }
        internal static string strYouSuccessfullyActivatedProduct {
            get {
                return ResourceManager.GetString("strYouSuccessfullyActivatedProduct", resourceCulture);
            }
        }
        /// <summary>
        /// From here on the keys are not in alphabetical order. Declaration order has no effect on
        /// lookup, so new properties can go anywhere in the class.
        /// </summary>
        internal static string strArrayIndexIsOutOfBounds {
            get {
                return ResourceManager.GetString("strArrayIndexIsOutOfBounds", resourceCulture);
            }
        }
        internal static string strIterationCountIsMandatory {
            get {
                return ResourceManager.GetString("strIterationCountIsMandatory", resourceCulture);
            }
        }
        internal static string strNotEnoughBytesInStreamForIV {
            get {
                return ResourceManager.GetString("strNotEnoughBytesInStreamForIV", resourceCulture);
            }
        }
        internal static string strPathIsNotSpecified {
            get {
                return ResourceManager.GetString("strPathIsNotSpecified", resourceCulture);
            }
        }
        internal static string strSaltIsNotSpecified {
            get {
                return ResourceManager.GetString("strSaltIsNotSpecified", resourceCulture);
            }
        }
        internal static string strUnableToDeriveKeyWithSizeInBits {
            get {
                return ResourceManager.GetString("strUnableToDeriveKeyWithSizeInBits", resourceCulture);
            }
        }
        /// <summary>
        /// Adding a string needs both a property whose literal matches the new entry and that entry
        /// in the neutral resources; with only the property, reads return null.
        /// </summary>
        internal static string strValueMustBePositive {
            get {
                return ResourceManager.GetString("strValueMustBePositive", resourceCulture);
            }
        }
        /// <summary>
        /// The class is internal, so declaring this and the later properties public does not by
        /// itself expose them outside this assembly.
        /// </summary>
        public static string strBytes {
            get {
                return ResourceManager.GetString("strBytes", resourceCulture);
            }
        }
        public static string strKB {
            get {
                return ResourceManager.GetString("strKB", resourceCulture);
            }
        }
        public static string strMB {
            get {
                return ResourceManager.GetString("strMB", resourceCulture);
            }
        }
        public static string strGB {
            get {
                return ResourceManager.GetString("strGB", resourceCulture);
            }
        }
        public static string strTB {
            get {
                return ResourceManager.GetString("strTB", resourceCulture);
            }
        }
        public static string strBandwidthScheduleCloudDescription {
            get {
                return ResourceManager.GetString("strBandwidthScheduleCloudDescription", resourceCulture);
            }
        }
        public static string strBandwidthScheduleLocalDescription {
            get {
                return ResourceManager.GetString("strBandwidthScheduleLocalDescription", resourceCulture);
            }
        }
        public static string strSpeedFromSizeString {
            get {
                return ResourceManager.GetString("strSpeedFromSizeString", resourceCulture);
            }
        }
        public static string strUnlimited {
            get {
                return ResourceManager.GetString("strUnlimited", resourceCulture);
            }
        }
        public static string strNotScheduled {
            get {
                return ResourceManager.GetString("strNotScheduled", resourceCulture);
            }
        }
        /// <summary>
        /// Reading several of these in a row performs separate lookups; if another thread changes
        /// Culture between them, the texts can come from different languages.
        /// </summary>
        public static string strScheduledAt {
            get {
                return ResourceManager.GetString("strScheduledAt", resourceCulture);
            }
        }
        public static string strScheduledBetween {
            get {
                return ResourceManager.GetString("strScheduledBetween", resourceCulture);
            }
        }
        public static string strScheduledDaily {
            get {
                return ResourceManager.GetString("strScheduledDaily", resourceCulture);
            }
        }
        public static string strScheduledDayOfMonth {
            get {
                return ResourceManager.GetString("strScheduledDayOfMonth", resourceCulture);
            }
        }
        public static string strScheduledEveryHour {
            get {
                return ResourceManager.GetString("strScheduledEveryHour", resourceCulture);
            }
        }
        public static string strScheduledEveryMinute {
            get {
                return ResourceManager.GetString("strScheduledEveryMinute", resourceCulture);
            }
        }
        public static string strScheduledInstantly {
            get {
                return ResourceManager.GetString("strScheduledInstantly", resourceCulture);
            }
        }
        public static string strScheduledMonthly {
            get {
                return ResourceManager.GetString("strScheduledMonthly", resourceCulture);
            }
        }
        public static string strScheduledOnce {
            get {
                return ResourceManager.GetString("strScheduledOnce", resourceCulture);
            }
        }
        public static string strScheduledPeriodically {
            get {
                return ResourceManager.GetString("strScheduledPeriodically", resourceCulture);
            }
        }
        public static string strScheduledPeriodicallyDays {
            get {
                return ResourceManager.GetString("strScheduledPeriodicallyDays", resourceCulture);
            }
        }
        public static string strScheduledPeriodicallyHours {
            get {
                return ResourceManager.GetString("strScheduledPeriodicallyHours", resourceCulture);
            }
        }
        /// <summary>
        /// The Days, Hours and Minutes variants are separate entries, and nothing in this class
        /// picks one by period length.
        /// </summary>
        public static string strScheduledPeriodicallyMinutes {
            get {
                return ResourceManager.GetString("strScheduledPeriodicallyMinutes", resourceCulture);
            }
        }
        public static string strScheduledWeekly {
            get {
                return ResourceManager.GetString("strScheduledWeekly", resourceCulture);
            }
        }
        /// <summary>
        /// The week-number keys are declared alphabetically (First, Fourth, Last, Penultimate,
        /// Second, Third), not in ordinal order, and nothing here ties them to a number, so
        /// declaration order must not be relied on.
        /// </summary>
        public static string strWeekNumberFirst {
            get {
                return ResourceManager.GetString("strWeekNumberFirst", resourceCulture);
            }
        }
        public static string strWeekNumberFourth {
            get {
                return ResourceManager.GetString("strWeekNumberFourth", resourceCulture);
            }
        }
        public static string strWeekNumberLast {
            get {
                return ResourceManager.GetString("strWeekNumberLast", resourceCulture);
            }
        }
        public static string strWeekNumberPenultimate {
            get {
                return ResourceManager.GetString("strWeekNumberPenultimate", resourceCulture);
            }
        }
        public static string strWeekNumberSecond {
            get {
                return ResourceManager.GetString("strWeekNumberSecond", resourceCulture);
            }
        }
        public static string strWeekNumberThird {
            get {
                return ResourceManager.GetString("strWeekNumberThird", resourceCulture);
            }
        }
        /// <summary>
        /// The weekday keys likewise follow no calendar order, and this class does not map
        /// DayOfWeek values to them; each is an independent lookup by its literal.
        /// </summary>
        public static string strWednesday {
            get {
                return ResourceManager.GetString("strWednesday", resourceCulture);
            }
        }
        public static string strTuesday {
            get {
                return ResourceManager.GetString("strTuesday", resourceCulture);
            }
        }
        public static string strSunday {
            get {
                return ResourceManager.GetString("strSunday", resourceCulture);
            }
        }
        public static string strMonday {
            get {
                return ResourceManager.GetString("strMonday", resourceCulture);
            }
        }
        public static string strThursday {
            get {
                return ResourceManager.GetString("strThursday", resourceCulture);
            }
        }
        public static string strFriday {
            get {
                return ResourceManager.GetString("strFriday", resourceCulture);
            }
        }
        /// <summary>
        /// This is the last declared key; an entry that exists in the resource files but has no
        /// property here can still be read through ResourceManager.GetString by its name.
        /// </summary>
        public static string strSaturday {
            get {
                return ResourceManager.GetString("strSaturday", resourceCulture);
            }
        }
    }
}
