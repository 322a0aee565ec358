/*
 * Turns Windows.Data.Json objects into plain data classes: a Context with its ordered
 * ContextElement list, and two filter records that each hold a type label and a list of object
 * strings. Each constructor reads only the keys that are present, so a missing key leaves its
 * field at the default of 0, null or an empty list. String fields also skip JSON null values, and
 * numeric fields are cast from double to int. Context builds its element list by passing each
 * array entry to the ContextElement constructor.
 */
using System;
using System.Collections.Generic;
using Windows.Data.Json;

namespace DraleRel.Data
{
    public class ContextElement
    {
        public int AnnElementId { get; set; }
        public int Order;
        public string ElementType;
        public string Text;
        public string ImageUrl;
        public string Url;
        public string InnerText;
        public int AnnContextId;

        /// <summary>
        /// Each string key is guarded twice, with ContainsKey for absence and a ValueType check for
        /// JSON null, because GetNamedString rejects values that are not strings. Numeric keys get
        /// only the presence check, so when present they must hold numbers; the cast truncates, so
        /// 3.7 becomes 3.
        /// </summary>
        public ContextElement(JsonObject jo)
        {
            if (jo.ContainsKey("AnnElementId"))
            {
                AnnElementId = (int)jo.GetNamedNumber("AnnElementId");
            }
            if (jo.ContainsKey("Order"))
            {
                Order = (int)jo.GetNamedNumber("Order");
            }
            if (jo.ContainsKey("ElementType"))
            {
                if (jo.GetNamedValue("ElementType").ValueType != JsonValueType.Null)
                    ElementType = jo.GetNamedString("ElementType");
            }
            if (jo.ContainsKey("Text"))
            {
                if (jo.GetNamedValue("Text").ValueType != JsonValueType.Null)
                    Text = jo.GetNamedString("Text");
            }
            if (jo.ContainsKey("ImageUrl"))
            {
                if (jo.GetNamedValue("ImageUrl").ValueType != JsonValueType.Null)
                    ImageUrl = jo.GetNamedString("ImageUrl");
            }
            if (jo.ContainsKey("Url"))
            {
                if (jo.GetNamedValue("Url").ValueType != JsonValueType.Null)
                    Url = jo.GetNamedString("Url");
            }
            if (jo.ContainsKey("InnerText"))
            {
                if (jo.GetNamedValue("InnerText").ValueType != JsonValueType.Null)
                    InnerText = jo.GetNamedString("InnerText");
            }
            if (jo.ContainsKey("AnnContextId"))
            {
                AnnContextId = (int)jo.GetNamedNumber("AnnContextId");
            }
        }
    }
    public class Context
    {
        public int AnnContextId;
        public int Order;
        public String LanguageName;
        public String Title;
        public String SubTitle;
        public int AnnBaseId;
        /// <summary>
        /// Starts empty, so a Context parsed without an AnnElements key still has a usable
        /// zero-length list.
        /// </summary>
        public List<ContextElement> AnnElements = new List<ContextElement>();

        public Context(JsonObject jo)
        {
            if (jo.ContainsKey("AnnContextId"))
            {
                AnnContextId = (int)jo.GetNamedNumber("AnnContextId");
            }
            if (jo.ContainsKey("LanguageName"))
            {
                if (jo.GetNamedValue("LanguageName").ValueType != JsonValueType.Null)
                    LanguageName = jo.GetNamedString("LanguageName");
            }
            if (jo.ContainsKey("Title"))
            {
                if (jo.GetNamedValue("Title").ValueType != JsonValueType.Null)
                    Title = jo.GetNamedString("Title");
            }
            if (jo.ContainsKey("SubTitle"))
            {
                if (jo.GetNamedValue("SubTitle").ValueType != JsonValueType.Null)
                    SubTitle = jo.GetNamedString("SubTitle");
            }
            if (jo.ContainsKey("AnnBaseId"))
            {
                AnnBaseId = (int)jo.GetNamedNumber("AnnBaseId");
            }
            if (jo.ContainsKey("AnnElements"))
            {
                // GetObjectAt needs each entry to be a JSON object. Entries are appended in array
                // order, so list position follows the JSON order and not each element's Order
                // field.
                JsonArray ja = jo.GetNamedArray("AnnElements");
                for (uint i = 0; i < ja.Count; i++)
                {
                    AnnElements.Add(new ContextElement(ja.GetObjectAt(i)));
                }
            }
        }
    }
    internal class ObjectInfoClass
    {
        public string ObjectType;
        public string ObjectFilterType;
        public List<string> Objects = new List<string>();

        public ObjectInfoClass(JsonObject jo)
        {
            if (jo.ContainsKey("ObjectType"))
            {
                if (jo.GetNamedValue("ObjectType").ValueType != JsonValueType.Null)
                    ObjectType = jo.GetNamedString("ObjectType");
            }
            if (jo.ContainsKey("ObjectFilterType"))
            {
                if (jo.GetNamedValue("ObjectFilterType").ValueType != JsonValueType.Null)
                    ObjectFilterType = jo.GetNamedString("ObjectFilterType");
            }
            if (jo.ContainsKey("Objects"))
            {
                foreach (var obj in jo.GetNamedArray("Objects"))
                {
                    // IJsonValue.ToString gives the JSON text, so the string "abc" arrives with
                    // its quotes and Trim strips them, while the number 5 becomes "5". Escape
                    // sequences inside a string stay escaped, because only the outer quote
                    // characters are removed.
                    Objects.Add(obj.ToString().Trim('\"'));
                }
            }
        }

        /// <summary>
        /// For ObjectType A, filter B and Objects x and y this builds "[ObjectType:
        /// A]\n[ObjectFilterType: B] [x, y, ]". Every item, the last included, is followed by a
        /// comma and a space, and a null field prints as empty.
        /// </summary>
        public override string ToString()
        {
            string output = "";
            output += "[ObjectType: " + ObjectType + "]\n";
            output += "[ObjectFilterType: " + ObjectFilterType + "] [";
            foreach (string s in Objects)
            {
                output += s.ToString() + ", ";
            }
            output += "]";
            return output;
        }
    }
    internal class SupportConnectObjects
    {
        public string ConnectObjectFilterType;
        public List<string> ConnectObjects = new List<string>();

        /// <summary>
        /// Parses with the same rules as ObjectInfoClass: a missing or null filter type leaves
        /// null, and each ConnectObjects entry is unquoted from its JSON text.
        /// </summary>
        public SupportConnectObjects(JsonObject jo)
        {
            if (jo.ContainsKey("ConnectObjectFilterType"))
            {
                if (jo.GetNamedValue("ConnectObjectFilterType").ValueType != JsonValueType.Null)
                    ConnectObjectFilterType = jo.GetNamedString("ConnectObjectFilterType");
            }
            if (jo.ContainsKey("ConnectObjects"))
            {
                foreach (var obj in jo.GetNamedArray("ConnectObjects"))
                {
                    ConnectObjects.Add(obj.ToString().Trim('\"'));
                }
            }
        }

        /// <summary>
        /// Prints ConnectObjectFilterType under the ObjectFilterType label, so the output looks
        /// like "[ObjectFilterType: F] [p, ]".
        /// </summary>
        public override string ToString()
        {
            string output = "";
            output += "[ObjectFilterType: " + ConnectObjectFilterType + "] [";
            foreach (string s in ConnectObjects)
            {
                output += s.ToString() + ", ";
            }
            output += "]";
            return output;
        }
    }

}
