/*
 * Looks up a UI string by its resource id in the app's Resources map and returns an empty string
 * when the id is missing or the lookup throws.
 */
using CydaVia;
using CydaVia.Params;
using System;
using System.Linq;
using Windows.ApplicationModel.Resources;
using Windows.ApplicationModel.Resources.Core;

namespace CydaVia
{
    //Read UI strings from resource file
    internal class StringGetter
    {
        protected const string className = "StringGetter";
        public static string GetString(string uid)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In);
            try
            {
                // A view-independent context lets the lookup work without a window's context, so
                // it can run off the UI thread.
                var context = ResourceContext.GetForViewIndependentUse();
                ResourceCandidate resourceItem = ResourceManager.Current.MainResourceMap.GetSubtree("Resources").GetValue(uid, context);

                if (resourceItem == null)
                {
                    return string.Empty;
                }
                else
                {
                    return resourceItem.ValueAsString;
                }             
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace);
                // Return code 1 is logged only on this failure path.
                MetroEventSource.Log.FunctionReturn(className, 1);
                return string.Empty;
            }                   
        }
    }
}
