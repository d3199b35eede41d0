namespace HarmonicsGui.Properties {
    /// <summary>
    ///   A strongly-typed resource class for the pictures in Resources.resx.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("HarmonicsGui.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap GreenLaserLight {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("GreenLaserLight"))); }
        }
        
        internal static System.Drawing.Bitmap RedLaserLight {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("RedLaserLight"))); }
        }
        
        internal static System.Drawing.Bitmap Simple_ClosedShutter {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Simple_ClosedShutter"))); }
        }
        
        internal static System.Drawing.Bitmap Tuning_fork {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Tuning_fork"))); }
        }
        
        internal static System.Drawing.Bitmap VioletLaserLight {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("VioletLaserLight"))); }
        }
    }
}
