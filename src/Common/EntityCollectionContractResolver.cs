/*
 * Json.NET contract resolver that hides every member marked with the LLBLGen
 * TypeContainedAttribute, so such members are neither written nor read.
 */
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using System.Reflection;
using System;

namespace ZENTETOR.APP.Common
{
    public class EntityCollectionContractResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);

            //忽略ORM实体类型集合
            foreach (Attribute attr in member.GetCustomAttributes())
            {
                // Matches the attribute by its full type name as text, ignoring case, so no
                // reference to the ORM assembly is needed; the first match settles it.
                if (attr.GetType().FullName.Equals("SD.LLBLGen.Pro.ORMSupportClasses.TypeContainedAttribute"
                                                 , StringComparison.OrdinalIgnoreCase))
                {
                    property.Writable = false;
                    property.Readable = false;
                    break;
                }
            }

            return property;
        }
    }
}
