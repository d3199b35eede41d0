namespace ChameleonGui.Properties {
    /// <summary>
    ///   A strongly-typed resource class for ChameleonGui's pictures and texts (Resources.resx).
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ChameleonGui.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap chameleon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("chameleon", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap LittleLaserWarning {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("LittleLaserWarning", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap NoSpectrometerfound {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("NoSpectrometerfound", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap LEDOn {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("LEDOn", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap LEDOff {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("LEDOff", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap LaserWarning {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("LaserWarning", resourceCulture)));
            }
        }
        
        /// <summary>Factory-default EEPROM text (empty: the defaults were not in the repository).</summary>
        internal static string DefaultUltraEPROM {
            get {
                return ResourceManager.GetString("DefaultUltraEPROM", resourceCulture);
            }
        }
        
        /// <summary>Factory-default EEPROM text (empty: the defaults were not in the repository).</summary>
        internal static string DefaultVisionEPROM {
            get {
                return ResourceManager.GetString("DefaultVisionEPROM", resourceCulture);
            }
        }
        
        /// <summary>Factory-default EEPROM text (empty: the defaults were not in the repository).</summary>
        internal static string DefaultVisionSEPROM {
            get {
                return ResourceManager.GetString("DefaultVisionSEPROM", resourceCulture);
            }
        }
    }
}
