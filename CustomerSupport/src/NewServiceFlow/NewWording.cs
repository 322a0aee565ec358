/*
 * Holds a service flow's title and description, read from a JSON object by dynamic member access
 * and cast to strings.
 */
using CydaVia.Utils;
using System;

namespace CustomerSupport.NewServiceFlow
{
    class NewWording
    {
        public String Title { get;set; }
        public String Description { get;set; }

        public NewWording(dynamic jobject)
        {
            this.Title = (string)jobject.Title;
            this.Description = (string)jobject.Description;
        }
    }
}
