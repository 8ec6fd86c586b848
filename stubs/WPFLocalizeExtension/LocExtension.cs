// Stand-in for WPFLocalizeExtension (XML namespace http://wpflocalizeextension.codeplex.com), which no
// package registry here serves. Only what Dialogs/connectionattributesusercontrol.xaml uses: the
// attached properties LocalizeDictionary.DesignCulture, ResxLocalizationProvider.DefaultAssembly and
// ResxLocalizationProvider.DefaultDictionary, and the {lex:Loc key} markup extension. Written from
// that markup: a string is read once, for the current UI culture, from the resx
// "<DefaultAssembly>.Resources.<DefaultDictionary>" (the host's src/Resources/*.resx).
using System;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Markup;
using System.Xaml;

[assembly: XmlnsDefinition("http://wpflocalizeextension.codeplex.com", "WPFLocalizeExtension")]

namespace WPFLocalizeExtension
{
    /// <summary>
    /// Culture the designer shows; it has no effect at run time.
    /// </summary>
    public class LocalizeDictionary
    {
        public static readonly DependencyProperty DesignCultureProperty =
            DependencyProperty.RegisterAttached("DesignCulture", typeof(string), typeof(LocalizeDictionary));

        public static string GetDesignCulture(DependencyObject obj)
        {
            return (string)obj.GetValue(DesignCultureProperty);
        }

        public static void SetDesignCulture(DependencyObject obj, string value)
        {
            obj.SetValue(DesignCultureProperty, value);
        }
    }

    /// <summary>
    /// Names the resx a {lex:Loc} reads: set on the element itself or on the root of its markup.
    /// </summary>
    public class ResxLocalizationProvider
    {
        public static readonly DependencyProperty DefaultAssemblyProperty =
            DependencyProperty.RegisterAttached("DefaultAssembly", typeof(string), typeof(ResxLocalizationProvider));

        public static readonly DependencyProperty DefaultDictionaryProperty =
            DependencyProperty.RegisterAttached("DefaultDictionary", typeof(string), typeof(ResxLocalizationProvider));

        public static string GetDefaultAssembly(DependencyObject obj)
        {
            return (string)obj.GetValue(DefaultAssemblyProperty);
        }

        public static void SetDefaultAssembly(DependencyObject obj, string value)
        {
            obj.SetValue(DefaultAssemblyProperty, value);
        }

        public static string GetDefaultDictionary(DependencyObject obj)
        {
            return (string)obj.GetValue(DefaultDictionaryProperty);
        }

        public static void SetDefaultDictionary(DependencyObject obj, string value)
        {
            obj.SetValue(DefaultDictionaryProperty, value);
        }
    }

    /// <summary>
    /// {lex:Loc key}: the string stored under key. Without a key the key is "ElementName_Property".
    /// </summary>
    [MarkupExtensionReturnType(typeof(object))]
    public class LocExtension : MarkupExtension
    {
        public LocExtension()
        {
        }

        public LocExtension(string key)
        {
            Key = key;
        }

        [ConstructorArgument("key")]
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            IProvideValueTarget target = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
            IRootObjectProvider root = (IRootObjectProvider)serviceProvider.GetService(typeof(IRootObjectProvider));
            DependencyObject element = target == null ? null : target.TargetObject as DependencyObject;
            DependencyObject rootElement = root == null ? null : root.RootObject as DependencyObject;

            string key = Key;
            if (string.IsNullOrEmpty(key) && element is FrameworkElement && target.TargetProperty is DependencyProperty)
                key = ((FrameworkElement)element).Name + "_" + ((DependencyProperty)target.TargetProperty).Name;

            string assemblyName = Lookup(ResxLocalizationProvider.DefaultAssemblyProperty, element, rootElement);
            string dictionary = Lookup(ResxLocalizationProvider.DefaultDictionaryProperty, element, rootElement);
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(dictionary))
                return key;

            ResourceManager resources = new ResourceManager(assemblyName + ".Resources." + dictionary, Assembly.Load(assemblyName));
            string value = resources.GetString(key);
            return value ?? key;
        }

        /// <summary>
        /// The element's own value, else the one set on the root of the markup.
        /// </summary>
        private static string Lookup(DependencyProperty property, DependencyObject element, DependencyObject rootElement)
        {
            if (element != null && element.ReadLocalValue(property) != DependencyProperty.UnsetValue)
                return (string)element.GetValue(property);
            if (rootElement != null)
                return (string)rootElement.GetValue(property);
            return null;
        }
    }
}
