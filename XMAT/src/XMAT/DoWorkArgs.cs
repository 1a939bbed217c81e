using System;
using System.Globalization;
using System.Threading;

namespace XMAT
{
    /// <summary>
    /// Provides data for the DoWork event, which occurs when the background operation has started
    /// </summary>
    public class DoWorkArgs
    {
        #region Public Fields
        /// <summary>
        /// The readonly fields can be set only in a constructor, so culture and data are fixed once
        /// the object exists.
        /// </summary>
        public readonly CultureInfo CurrentCulture = null;
        public readonly CultureInfo CurrentUICulture = null;
        public readonly object       Data            = null;
        #endregion


        /// <summary>
        /// Initialize a new instance of DoWorkArgs for the DoWork event.
        /// </summary>
        public DoWorkArgs()
        {
            // Rule 393: EventArgs.Data members must be publicly immutable
            this.CurrentCulture   = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The cultures are captured on the thread that builds the object, so a background job
            // can apply the caller's settings.
            this.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            this.Data             = null;
        }

        /// <summary>
        /// Initialize a new instance of DoWorkArgs for the DoWork event.
        /// </summary>
        public DoWorkArgs(object data)
        {
            // Rule 393: EventArgs.Data members must be publicly immutable
            this.CurrentCulture   = System.Threading.Thread.CurrentThread.CurrentCulture;
            this.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // Only the reference is held, so changes made to a mutable data object after
            // construction are still visible through it.
            this.Data             = data;
        }
    }
}
