/*
 * Static helpers around Json.NET for turning objects into JSON text and back. Most overloads start
 * from one settings factory (nesting limit of 10, errors swallowed, fixed date format) and, unless
 * told otherwise, swap in EntityCollectionContractResolver to skip ORM collection members.
 * DeserializeObject parses untyped JSON and recursively turns it into Hashtable, ArrayList,
 * DateTime and primitive values, while FormatJson re-emits text indented or compact.
 */
using System;
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace ZENTETOR.APP.Common
{
    public static class JSON
    {
        public static T Deserialize<T>(string json)
        {
            // Defaults to skipping members tagged as ORM collections.
            return Deserialize<T>(json, true);
        }

        public static T Deserialize<T>(string json, JsonSerializerSettings settings)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static T Deserialize<T>(string json, params JsonConverter[] converters)
        {
            return JsonConvert.DeserializeObject<T>(json, converters);
        }

        public static T Deserialize<T>(string json, bool ignoreCollection)
        {
            // A fresh settings object per call, so replacing its resolver here never affects other
            // calls.
            JsonSerializerSettings setting = SerializerSetting();

            if (ignoreCollection)
            {
                setting.ContractResolver = new EntityCollectionContractResolver() { IgnoreSerializableInterface = true, IgnoreSerializableAttribute = true };
            }

            return Deserialize<T>(json, setting);
        }

        public static T DeserializeAnonymousType<T>(string json, T anonymousTypeObject)
        {
            return JsonConvert.DeserializeAnonymousType<T>(json, anonymousTypeObject, SerializerSetting());
        }

        public static object DeserializeObject(string json)
        {
            // Null or empty input yields an empty string, not null.
            if (string.IsNullOrEmpty(json))
            {
                return string.Empty;
            }

            object obj = JsonConvert.DeserializeObject(json);

            // A JSON string that itself holds JSON is parsed a second time: the input "{\"a\":1}"
            // first gives the text {"a":1}, then a JObject.
            if (obj is string)
            {
                obj = JsonConvert.DeserializeObject(obj.ToString());
            }
            return ToObject(obj);
        }

        public static object DeserializeObject(string json, Type type)
        {
            return JsonConvert.DeserializeObject(json, type);
        }

        public static string FormatJson(string json, bool isFormat)
        {
            JsonSerializer serializer = new JsonSerializer();
            using (JsonTextReader jtr = new JsonTextReader(new StringReader(json)))
            {
                object obj = serializer.Deserialize(jtr);

                // Input that parses to null, such as the literal null, comes back as the original
                // text.
                if (obj != null)
                {
                    StringWriter sw = new StringWriter();
                    using (JsonTextWriter jtw = new JsonTextWriter(sw))
                    {
                        jtw.Formatting = isFormat ? Formatting.Indented : Formatting.None;
                        // Indentation settings only take effect when Formatting.Indented is
                        // chosen.
                        jtw.Indentation = 4;
                        jtw.IndentChar = ' ';

                        serializer.Serialize(jtw, obj);

                        return sw.ToString();
                    }
                }

                return json;
            }
        }

        public static string Serialize(object data, bool ignoreCollection)
        {
            JsonSerializerSettings setting = SerializerSetting();

            if (ignoreCollection)
            {
                setting.ContractResolver = new EntityCollectionContractResolver() { IgnoreSerializableInterface = true, IgnoreSerializableAttribute = true };
            }

            return Serialize(data, setting);
        }

        public static string Serialize(object data)
        {
            // Compact output with ORM collection members skipped.
            return Serialize(data, true);
        }

        public static string Serialize(object data, JsonSerializerSettings settings)
        {
            return JsonConvert.SerializeObject(data, settings);
        }

        public static string Serialize(object data, Formatting formatting, params JsonConverter[] converters)
        {
            return JsonConvert.SerializeObject(data, formatting, converters);
        }

        public static string SerializeFormat(object data)
        {
            JsonSerializerSettings settings = SerializerSetting();
            // Writes $id/$ref markers so an object referenced more than once, including in a
            // cycle, is written once and referred to afterwards.
            settings.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
            return JsonConvert.SerializeObject(data, Formatting.Indented, settings);
        }

        /// <summary>
        /// 序列化方法
        /// </summary>
        /// <param name="data">序列化数据</param>
        /// <param name="formatting">是否格式化字符串</param>
        /// <param name="preserveReferences">是否保留引用（循环引用）</param>
        /// <returns></returns>
        public static string Serialize(object data, bool formatting, bool preserveReferences)
        {
            // Only the formatted branch honours preserveReferences; the compact branch goes
            // through Serialize(data) and writes no reference markers.
            if (formatting)
            {
                JsonSerializerSettings settings = SerializerSetting();
                if (preserveReferences)
                {
                    settings.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
                }

                return JsonConvert.SerializeObject(data, Formatting.Indented, settings);
            }
            else
            {
                return Serialize(data);
            }
        }

        private static JsonSerializerSettings SerializerSetting()
        {
            return new JsonSerializerSettings()
            {
                MaxDepth = 10,
                ContractResolver = new DefaultContractResolver() { IgnoreSerializableInterface = true, IgnoreSerializableAttribute = true },
                Error = (obj, args) => args.ErrorContext.Handled = true,
                DateFormatString = "yyyy-MM-dd HH:mm:ss",
            };
        }

        /// <summary>
        /// Recursively converts Json.NET tokens into plain .NET values: objects become Hashtables,
        /// arrays become ArrayLists, JValues are unwrapped, and date-shaped strings become
        /// DateTime.
        /// </summary>
        private static object ToObject(object o)
        {
            if (o == null)
            {
                return null;
            }

            if (o is string)
            {
                string dateStr = o.ToString();

                // Checks only the shape yyyy-MM-ddTHH:mm:ss: 19 characters with a dash at index 4,
                // T at 10 and a colon at 13; other positions are left for Convert.ToDateTime to
                // parse.
                if (dateStr.Length == 19
                    && dateStr[10] == 'T'
                    && dateStr[4] == '-'
                    && dateStr[13] == ':'
                    )
                {
                    o = Convert.ToDateTime(o);
                }
            }
            else if (o is JObject)
            {
                JObject jObject = o as JObject;

                Hashtable result = new Hashtable();

                foreach (var item in jObject)
                {
                    result[item.Key] = ToObject(item.Value);
                }

                o = result;
            }
            else if (o is IList)
            {
                ArrayList arrayList = new ArrayList();

                // Copies the items first so the loop can replace each one in place without
                // touching the source list.
                arrayList.AddRange(o as IList);

                int i = 0, len = arrayList.Count;

                while (i < len)
                {
                    arrayList[i] = ToObject(arrayList[i]);
                    ++i;
                }

                o = arrayList;
            }
            else if (typeof(JValue) == o.GetType())
            {
                // Unwraps the primitive inside a JValue and runs it through the same rules, so
                // string values still get the date check.
                o = ToObject(((JValue)o).Value);
            }

            return o;
        }
    }
}
