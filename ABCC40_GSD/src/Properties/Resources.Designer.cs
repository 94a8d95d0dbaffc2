namespace ABCC40_GSD.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up the GSDML templates.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ABCC40_GSD.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>Copper, Conformance Class B (RT).</summary>
        internal static string GSDTemplate_B {
            get {
                return ResourceManager.GetString("GSDTemplate_B");
            }
        }
        
        /// <summary>Copper, Conformance Class C (IRT).</summary>
        internal static string GSDTemplate_C {
            get {
                return ResourceManager.GetString("GSDTemplate_C");
            }
        }
        
        /// <summary>Fiber optic, Conformance Class B (RT).</summary>
        internal static string GSDTemplateFO_B {
            get {
                return ResourceManager.GetString("GSDTemplateFO_B");
            }
        }
        
        /// <summary>Fiber optic, Conformance Class C (IRT).</summary>
        internal static string GSDTemplateFO_C {
            get {
                return ResourceManager.GetString("GSDTemplateFO_C");
            }
        }
    }
}
