/*
 * Holds one service link (id, name, URL and target), read as strings from a dynamic JSON object.
 */
using Microsoft.CSharp.RuntimeBinder;

namespace CustomerSupport.NewServiceFlow.Api
{
    class ServiceConnectionItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public string Target { get; set; }

        public ServiceConnectionItem(dynamic jobject)
        {
            Id = (string)jobject.Id;
            Name = (string)jobject.Name;
            Url = (string)jobject.Url;
            // Each value is cast to string after dynamic member access.
            Target = (string)jobject.Target;
        }

        /// <summary>
        /// Shows only Id and Name, leaving out Url and Target.
        /// </summary>
        public override string ToString()
        {
            return $"ServiceConnectionItem:{Id} {Name}";
        }
    }
}
