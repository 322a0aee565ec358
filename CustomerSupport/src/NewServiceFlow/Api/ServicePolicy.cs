/*
 * Builds a policy from a dynamic object by reading its Title and Description, then wrapping each
 * element of its Obj member in a ServicePolicyItem, kept in the same order in the list.
 */
using System.Collections.Generic;

namespace CustomerSupport.NewServiceFlow.Api
{
    class ServicePolicy
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public readonly List<ServicePolicyItem> ServicePolicyList = new List<ServicePolicyItem>();
        public ServicePolicy(dynamic jobject)
        {
            this.Title = (string)jobject.Title;
            this.Description = (string)jobject.Description;
            foreach (dynamic j in jobject.Obj)
            {
                ServicePolicyList.Add(new ServicePolicyItem(j));
            }
        }

        /// <summary>
        /// The text form is the title alone.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }
    }
}
