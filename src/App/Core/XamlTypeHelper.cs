using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Windows.Markup;
using App.Resources;

namespace App.Core
{
    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "10.0.11.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class XamlTypeHelper : InternalTypeHelper
    {
        protected override sealed Object CreateInstance(Type type, CultureInfo culture)
        {
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, null, culture);
        }

        protected override sealed Object GetPropertyValue(PropertyInfo property, Object target, CultureInfo culture)
        {
            return property.GetValue(target, BindingFlags.Default, null, null, culture);
        }

        protected override sealed void SetPropertyValue(PropertyInfo property, Object target, Object value, CultureInfo culture)
        {
            property.SetValue(target, value, BindingFlags.Default, null, null, culture);
        }

        protected override sealed Delegate CreateDelegate(Type delegateType, Object target, String handler)
        {
            return (Delegate)target.GetType().InvokeMember(StringTable.GetString0(), BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, target, new Object[]
            {
                delegateType,
                handler
            }, null);
        }

        protected override sealed void AddEventHandler(EventInfo eventInfo, Object target, Delegate handler)
        {
            eventInfo.AddEventHandler(target, handler);
        }
    }
}
