/*
 * Copies one dynamic element's Name, id and Type members into string properties; ServicePolicy
 * makes one per element of its Obj collection.
 */
using System;

namespace CustomerSupport.NewServiceFlow.Api
{
    class ServicePolicyItem
    {
        public string Name { get; set; }
        public string id { get; set; }
        public string Type { get; set; }

        public ServicePolicyItem(dynamic jobject)
        {
            this.Name = (string)jobject.Name;
            this.id = (string)jobject.id;
            this.Type = (string)jobject.Type;
        }

        /// <summary>
        /// The text form is the name only.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
