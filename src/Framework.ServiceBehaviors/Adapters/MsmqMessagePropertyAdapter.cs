using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Framework.ServiceBehaviors.Adapters
{
    /// <summary>
    /// Wraps MsmqMessageProperty so callers get zero or null defaults when no property is present.
    /// </summary>
    public class MsmqMessagePropertyAdapter
    {
        public MsmqMessageProperty MsmqProperty { get; set; }
        public MsmqMessagePropertyAdapter()
        {
        }

        public MsmqMessagePropertyAdapter(MsmqMessageProperty property)
        {
            MsmqProperty = property;
        }

        /// <summary>
        /// Returns null outside an operation, when there are no incoming properties, or when the
        /// message did not arrive over MSMQ.
        /// </summary>
        public static MsmqMessagePropertyAdapter GetCurrent()
        {
            var context = OperationContextAdapter.GetCurrent();
            if (context == null || context.IncomingMessageProperties == null) 
            {
                return null;
            }

            try
            {
                // The "as" cast gives null for a property of any other type, and Convert turns
                // that null into a null adapter.
                var property = context.IncomingMessageProperties[MsmqMessageProperty.Name] as MsmqMessageProperty;
                return Convert(property);
            }
            catch (ArgumentException)
            {
                // WCF throws an ArgumentException back if the message property is missing in the MessageProperties collection.
                // We want to suppress this for this class, as a null message property is a valid response (this is true in the
                // case of non-MSMQ WCF services).

                return null;
            }
        }

        [DebuggerNonUserCode]
        public static MsmqMessagePropertyAdapter Convert(MsmqMessageProperty property)
        {
            return property == null ? null : new MsmqMessagePropertyAdapter(property);
        }
        [DebuggerNonUserCode]
        public int AbortCount 
        {
			// Returns 0 when no property is wrapped, so a missing property cannot be told apart
			// from a zero count.
			get { return MsmqProperty != null ? MsmqProperty.AbortCount : 0; }
		}

        [DebuggerNonUserCode]
		public int MoveCount
        {
			get { return MsmqProperty != null ? MsmqProperty.MoveCount : 0; }
		}

        [DebuggerNonUserCode]
		public DeliveryFailure? DeliveryFailure
        {
			// Null covers both a missing property and no reported failure.
			get { return MsmqProperty != null ? MsmqProperty.DeliveryFailure : null; }
		}

        [DebuggerNonUserCode]
		public DeliveryStatus? DeliveryStatus
        {
			get { return MsmqProperty != null ? MsmqProperty.DeliveryStatus : null; }
		}
    }
}
