/*
 * Returns display text for enum values from the EnumText attribute, caching results in one
 * dictionary shared by all enum types and guarded by a lock. A defined member returns its
 * attribute text, or its ToString when it has none. A [Flags] value that matches no single member
 * instead joins the texts of its set member flags with commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace EnumExtension {
    [System.AttributeUsage(AttributeTargets.Field)]
    public class EnumText : Attribute {
        public EnumText(string text) { Text = text; }
        public string Text { get; set; }
    }

    public static class EnumExtension {
        private static Dictionary<Enum, string> _textCache = new Dictionary<Enum, string>();

        public static string GetText(this Enum instance) {
            lock (_textCache) {
                if (_textCache.ContainsKey(instance))
                    return _textCache[instance];

                var instanceType = instance.GetType();

                Func<Enum, string> enumToText = enumElement => {
                    if (_textCache.ContainsKey(enumElement)) {
                        return _textCache[enumElement];
                    }
                    var attrs = instanceType.GetField(enumElement.ToString()).GetCustomAttributes(typeof(EnumText), true);
                    // Members without the attribute are not cached, so they go through reflection
                    // on every call.
                    if (attrs.Length == 0) {
                        return enumElement.ToString();
                    }
                    string text = ((EnumText)attrs[0]).Text;
                    _textCache.Add(enumElement, text);
                    return text;
                };
                if (Enum.IsDefined(instanceType, instance)) {
                    return enumToText(instance);
                }
                if (instanceType.GetCustomAttributes(typeof(FlagsAttribute), true).Length > 0) {
                    long instanceValue = Convert.ToInt64(instance);
                    IEnumerable<Enum> flagTextItems = from value in Enum.GetValues(instanceType).Cast<Enum>()
                                                      where ((instanceValue & Convert.ToInt64(value)) != 0)
                                                      select value;
                    long flagItemValueSum = flagTextItems.Sum(Convert.ToInt64);
                    // Example with A=1, B=2, C=4: the value 5 selects A and C, whose sum is 5,
                    // giving their texts joined by a comma. If AB=3 also exists, 5 selects A, AB
                    // and C, summing to 8, so plain ToString is returned. A zero-valued member is
                    // never selected.
                    if (flagItemValueSum != instanceValue) {
                        return instance.ToString();
                    }
                    string text = string.Join(", ", flagTextItems.Cast<Enum>().Select(value => enumToText(value)).ToArray());
                    if (!_textCache.ContainsKey(instance)) {
                        _textCache.Add(instance, text);
                    }
                    return text;
                }
                return instance.ToString();
            }
        }
    }
}
