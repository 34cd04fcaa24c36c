namespace BelneVel.Contracts.Properties {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um Änderungen vorzunehmen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BelneVel.Contracts.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aktiviert ähnelt.
        /// </summary>
        public static string Activated {
            get {
                return ResourceManager.GetString("Activated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anwendung ähnelt.
        /// </summary>
        public static string Application {
            get {
                return ResourceManager.GetString("Application", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Änderungen erstellen ähnelt.
        /// </summary>
        public static string BuildModificationsList {
            get {
                return ResourceManager.GetString("BuildModificationsList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wiederherstellungspunkt festschreiben ähnelt.
        /// </summary>
        public static string CommitRestorePoint {
            get {
                return ResourceManager.GetString("CommitRestorePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Festschreiben des Wiederherstellungspunktes ist fehlgeschlagen ähnelt.
        /// </summary>
        public static string CommitRestorePointFailed {
            get {
                return ResourceManager.GetString("CommitRestorePointFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die - Kopie ähnelt.
        /// </summary>
        public static string CopyProfileSuffix {
            get {
                return ResourceManager.GetString("CopyProfileSuffix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kopie ähnelt.
        /// </summary>
        public static string CopySuffix {
            get {
                return ResourceManager.GetString("CopySuffix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wiederherstellungspunkt erstellen ähnelt.
        /// </summary>
        public static string CreateRestorePoint {
            get {
                return ResourceManager.GetString("CreateRestorePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Erstellung des Wiederherstellungspunktes ist fehlgeschlagen ähnelt.
        /// </summary>
        public static string CreateRestorePointFailed {
            get {
                return ResourceManager.GetString("CreateRestorePointFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge.
        /// </summary>
        public static string EitherOptions {
            get {
                return ResourceManager.GetString("EitherOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler ähnelt.
        /// </summary>
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Installation abgeschlossen ähnelt.
        /// </summary>
        public static string InstallationCompleted {
            get {
                return ResourceManager.GetString("InstallationCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bewegen Sie den Roboter in die definierte Position ähnelt.
        /// </summary>
        public static string MoveRobotToDefinedPosition {
            get {
                return ResourceManager.GetString("MoveRobotToDefinedPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neues Profil ähnelt.
        /// </summary>
        public static string NewProfilePrefix {
            get {
                return ResourceManager.GetString("NewProfilePrefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Keine ähnelt.
        /// </summary>
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Option ähnelt.
        /// </summary>
        public static string Option {
            get {
                return ResourceManager.GetString("Option", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Installation wird vorbereitet ähnelt.
        /// </summary>
        public static string PreparingInstallation {
            get {
                return ResourceManager.GetString("PreparingInstallation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aktivierung wird durchgeführt ähnelt.
        /// </summary>
        public static string ProgressCompensate {
            get {
                return ResourceManager.GetString("ProgressCompensate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Durchführen der Aktivierung ähnelt.
        /// </summary>
        public static string ProgressCompensateFailed {
            get {
                return ResourceManager.GetString("ProgressCompensateFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Installation wird durchgeführt ähnelt.
        /// </summary>
        public static string ProgressInstalling {
            get {
                return ResourceManager.GetString("ProgressInstalling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bereit ähnelt.
        /// </summary>
        public static string Ready {
            get {
                return ResourceManager.GetString("Ready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bereit zur Aktivierung ähnelt.
        /// </summary>
        public static string ReadyForActivation {
            get {
                return ResourceManager.GetString("ReadyForActivation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bereit zur Installation ähnelt.
        /// </summary>
        public static string ReadyForInstallation {
            get {
                return ResourceManager.GetString("ReadyForInstallation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rollback ähnelt.
        /// </summary>
        public static string Rollback {
            get {
                return ResourceManager.GetString("Rollback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rollback fehlgeschlagen ähnelt.
        /// </summary>
        public static string RollbackFailed {
            get {
                return ResourceManager.GetString("RollbackFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Starten Sie die Aktivierung ähnelt.
        /// </summary>
        public static string StartActivation {
            get {
                return ResourceManager.GetString("StartActivation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Start der Installation ähnelt.
        /// </summary>
        public static string StartInstallation {
            get {
                return ResourceManager.GetString("StartInstallation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die {0}.{1} V{2}.{3} ähnelt.
        /// </summary>
        public static string SymbolLessOrEqual {
            get {
                return ResourceManager.GetString("SymbolLessOrEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Argument muss zwischen {0} und {1} sein ähnelt.
        /// </summary>
        public static string SymbolStrictLess {
            get {
                return ResourceManager.GetString("SymbolStrictLess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge.
        /// </summary>
        public static string UserInputExpected {
            get {
                return ResourceManager.GetString("UserInputExpected", resourceCulture);
            }
        }
    }
}
