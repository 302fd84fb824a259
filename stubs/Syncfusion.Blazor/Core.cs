// Stand-in for Syncfusion Blazor's root namespace (AnimationEffect, AddSyncfusionBlazor) plus the stand-in's internal helpers.
using System.Collections;
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.Blazor.Popups;

namespace Syncfusion.Blazor
{
    public enum AnimationEffect { None, Flip }

    public static class SyncfusionBlazorServiceExtensions
    {
        /// <summary>Registers the stand-in's services (SfDialogService, scoped).</summary>
        public static IServiceCollection AddSyncfusionBlazor(this IServiceCollection services)
        {
            // Syncfusion's own AddSyncfusionBlazor also registers the library's core services.
            // This stub adds none of them.
            services.AddScoped<SfDialogService>();
            return services;
        }
    }
}

namespace Syncfusion.Blazor.Internal
{
    /// <summary>Implemented by list components so their field-settings child can register the property names.</summary>
    internal interface IFieldHost { void SetFields(string text, string value, string groupBy); }

    /// <summary>Property names for an item's text, value and group, read by reflection.</summary>
    internal sealed class Fields
    {
        public string Text, Value, GroupBy;

        public bool Set(string text, string value, string groupBy)
        {
            if (Text == text && Value == value && GroupBy == groupBy) return false;
            (Text, Value, GroupBy) = (text, value, groupBy);
            return true;
        }

        public string TextOf(object item) => Read(item, Text)?.ToString() ?? "";
        public object RawValueOf(object item) => Read(item, Value);
        public string GroupOf(object item) => string.IsNullOrEmpty(GroupBy) || item is null || StandIn.IsSimple(item.GetType()) ? null : StandIn.Prop(item, GroupBy)?.ToString();

        static object Read(object item, string name) =>
            item is null || string.IsNullOrEmpty(name) || StandIn.IsSimple(item.GetType()) ? item : StandIn.Prop(item, name);

        /// <summary>The item's value as TValue: the item itself when it already is one, else its Value field converted.</summary>
        public TValue ValueOf<TValue>(object item) => item is TValue v ? v : StandIn.To<TValue>(RawValueOf(item));
    }

    internal static class StandIn
    {
        static int _ids;
        public static string NewId(string prefix) => prefix + Interlocked.Increment(ref _ids);

        /// <summary>Checked state from a checkbox change event.</summary>
        public static bool IsOn(ChangeEventArgs e) => e.Value is bool b ? b : bool.TryParse(e.Value?.ToString(), out var x) && x;

        public static string Css(params string[] parts) => string.Join(" ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));

        public static bool IsSimple(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(Guid);

        public static object Prop(object item, string name)
        {
            var t = item.GetType();
            var p = t.GetProperty(name);
            return p != null ? p.GetValue(item) : t.GetField(name)?.GetValue(item);
        }

        public static T To<T>(object raw) => raw is T t ? t : (T)(Convert(raw, typeof(T)) ?? default(T));

        public static object Convert(object raw, Type type)
        {
            if (raw is null || type.IsInstanceOfType(raw)) return raw;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            var s = System.Convert.ToString(raw, CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(s) && target != typeof(string)) return null;
            try
            {
                if (target.IsEnum) return Enum.Parse(target, s, true);
                if (target == typeof(string)) return s;
                if (target == typeof(Guid)) return Guid.Parse(s);
                bool numeric = target.IsPrimitive && target != typeof(bool) && target != typeof(char) || target == typeof(decimal);
                return System.Convert.ChangeType(raw is string && numeric ? decimal.Parse(s, CultureInfo.InvariantCulture) : raw, target, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException or ArgumentException) { return null; }
        }

        /// <summary>Element type of a collection type such as List&lt;string&gt; or string[].</summary>
        public static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() : (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>) ? t : t.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)))?.GetGenericArguments()[0] ?? typeof(object);

        /// <summary>Builds a collection of type T (array, List&lt;X&gt; or an interface List&lt;X&gt; implements) from the elements.</summary>
        public static T MakeCollection<T>(IEnumerable<object> elements)
        {
            var elem = ElementType(typeof(T));
            var items = elements.ToList();
            if (typeof(T).IsArray)
            {
                var a = Array.CreateInstance(elem, items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return (T)(object)a;
            }
            var type = typeof(T).IsInterface || typeof(T).IsAbstract ? typeof(List<>).MakeGenericType(elem) : typeof(T);
            var list = (IList)Activator.CreateInstance(type);
            foreach (var x in items) list.Add(x);
            return (T)list;
        }

        /// <summary>Renders content inside a fixed CascadingValue carrying the given component.</summary>
        public static void Cascade<T>(RenderTreeBuilder b, int seq, T value, RenderFragment content)
        {
#pragma warning disable ASP0006 // the caller passes its own literal sequence number
            b.OpenComponent<CascadingValue<T>>(seq);
#pragma warning restore ASP0006
            b.AddComponentParameter(0, "Value", value);
            b.AddComponentParameter(1, "IsFixed", true);
            b.AddComponentParameter(2, "ChildContent", content);
            b.CloseComponent();
        }
    }
}
