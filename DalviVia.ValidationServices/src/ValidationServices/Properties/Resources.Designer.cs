namespace DalviVia.ValidationServices.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("DalviVia.ValidationServices.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The document failed authentication.
        /// </summary>
        internal static string AuthenticationFailed
        {
            get
            {
                return ResourceManager.GetString("AuthenticationFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The document was not authenticated: the authentication engine has no valid license.
        /// </summary>
        internal static string AuthenticationUnlicensed
        {
            get
            {
                return ResourceManager.GetString("AuthenticationUnlicensed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The document is expired.
        /// </summary>
        internal static string AuthenticationExpired
        {
            get
            {
                return ResourceManager.GetString("AuthenticationExpired", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The document holder is under the valid age.
        /// </summary>
        internal static string AuthenticationUnderage
        {
            get
            {
                return ResourceManager.GetString("AuthenticationUnderage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The document was not recognized. Please scan it again.
        /// </summary>
        internal static string AuthenticationUnrecognized
        {
            get
            {
                return ResourceManager.GetString("AuthenticationUnrecognized", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The document passed authentication.
        /// </summary>
        internal static string AuthenticationSuccess
        {
            get
            {
                return ResourceManager.GetString("AuthenticationSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The document passed authentication with warnings.
        /// </summary>
        internal static string AuthenticationWarning
        {
            get
            {
                return ResourceManager.GetString("AuthenticationWarning", resourceCulture);
            }
        }
    }
}
