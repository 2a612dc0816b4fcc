using System.Collections;
using System.ServiceModel;

namespace Alrinor.Spider.BusinessCenter.Utils.WcfBehaviors.MiniProfiler
{
    /// <summary>
    /// map InstanceContext to IDictionary
    /// </summary>
    internal class WcfInstanceContext : IExtension<InstanceContext>
    {

        private readonly IDictionary _items;

        private WcfInstanceContext()
        {
            _items = new Hashtable();
        }

        /// <summary>
        /// In WCF, InstanceContext is bound to a session.
        /// when using PerSession or PerCall in InstanceContextMode, OperationContext.Current.InstanceContext will not be null
        /// else it is null.
        /// </summary>
        public static WcfInstanceContext Current
        {
            get
            {
                var instanceContext = OperationContext.Current?.InstanceContext;
                // Outside a WCF operation there is no context, and callers get null.
                if (instanceContext == null)
                {
                    return null;
                }

                // Created on first access and attached to the InstanceContext, so stored items
                // last as long as that context: one session, or one call under PerCall.
                var ctx = instanceContext.Extensions.Find<WcfInstanceContext>();
                if (ctx != null)
                {
                    return ctx;
                }

                ctx = new WcfInstanceContext();
                instanceContext.Extensions.Add(ctx);
                return ctx;
            }
        }

        public IDictionary Items => _items;

        /// <summary>
        /// Reading through this avoids attaching an empty extension just to look.
        /// </summary>
        public static WcfInstanceContext GetCurrentWithoutInstantiating()
        {
            var instanceContext = OperationContext.Current?.InstanceContext;
            return instanceContext?.Extensions.Find<WcfInstanceContext>();
        }

        public void Attach(InstanceContext owner)
        { }

        public void Detach(InstanceContext owner)
        { }
    }
}
