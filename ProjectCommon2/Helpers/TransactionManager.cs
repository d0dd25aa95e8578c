using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Security.Permissions;
using System.Runtime.Remoting.Messaging;

namespace ProjectCommon2.Helpers
{
    /// <summary>
    /// Manage client side transactions
    /// </summary>
    public static class TransactionManager
    {
        /// <summary>
        /// Key under which the current TransactionContext is stored in the logical call context;
        /// every accessor here reads and writes this one slot.
        /// </summary>
        private const string m_CONTEXT_KEY = "Classes.Gen.Factories.TransactionContext";

        #region Private Methods

        [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
        private static TransactionContext GetTransContext()
        {
            TransactionContext context = null;

            // Returns null when no Begin has run on this call context, or after Commit or Rollback
            // freed the slot.
            object contextData = CallContext.GetData(m_CONTEXT_KEY);

            if (contextData != null)
                context = (TransactionContext)contextData;

            return context;
        }

        private static void RemoveTransContext()
        {
            // Freeing the slot lets the next Begin create a fresh context instead of reusing one
            // whose connection was closed and set to null.
            CallContext.FreeNamedDataSlot(m_CONTEXT_KEY);
        }

        private static void SetTransContext(TransactionContext transContext)
        {
            CallContext.SetData(m_CONTEXT_KEY, transContext);
        }

        #endregion

        /// <summary>
        /// Only call the begin if IsConnectionNeeded is true, 
        /// Checks the call context to see if there is a transaction context already. 
        /// If not, a new transaction context is stored in the call context.
        /// </summary>
        [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
        public static void Begin()
        {
            // Begin is idempotent: a nested Begin keeps the existing context, so only the
            // outermost Commit or Rollback ends the transaction.
            TransactionContext context = GetTransContext();

            if (context == null)
            {
                // transaction does not exist
                SetTransContext(new TransactionContext());
            }
        }

        /// <summary>
        /// Calls commit on the current instance of the TransactionContext class
        /// and removes it from the call context.
        /// </summary>
        [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
        public static void Commit()
        {
            TransactionContext context = GetTransContext();

            if (context != null)
            {
                // The slot is freed even if Commit throws, so a failed commit never leaves a stale
                // context for later calls on the same call context.
                try
                {
                    context.Commit();
                }
                finally
                {
                    RemoveTransContext();
                }
            }
        }

        /// <summary>
        /// Calls rollback on the current instance of the TransactionContext class
        /// and removes it from the call context.
        /// </summary>
        [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
        public static void Rollback()
        {
            TransactionContext context = GetTransContext();

            if (context != null)
            {
                // As with Commit, the context is removed even when Rollback throws.
                try
                {
                    context.Rollback();
                }
                finally
                {
                    RemoveTransContext();
                }
            }
        }

        /// <summary>
        /// Determines if a transaction context exists.
        /// </summary>
        public static bool IsInTransaction
        {
            [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
            get
            {
                bool _retVal = false;

                if (GetTransContext() != null)
                {
                    _retVal = true;
                }

                return _retVal;
            }
        }

        /// <summary>
        /// A connection is only needed if InTransaction returns false or if InTransaction ruturns true but it
        /// is the transaction's first execute.
        /// </summary>
        public static bool IsConnectionNeeded
        {
            [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
            get
            {
                bool _retVal = true;

                // True when there is no context, or when a context exists but no connection has
                // been attached yet; the first execute inside a transaction must open and supply
                // the connection.
                if (IsInTransaction && GetTransContext().Connection != null)
                {
                    _retVal = false;
                }

                return _retVal;
            }
        }

        /// <summary>
        /// Provides the connection gotten from the context.
        /// </summary>
        public static SqlConnection Connection
        {
            [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
            get
            {
                SqlConnection conn = null;

                TransactionContext context = GetTransContext();

                if (context != null)
                {
                    conn = context.Connection;
                }

                return conn;
            }
            [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
            set
            {
                // Setting the connection with no active context is silently ignored. The context
                // only accepts the first connection and starts the transaction on it, so the
                // connection must already be open.
                TransactionContext context = GetTransContext();

                if (context != null)
                {
                    context.Connection = value;
                }
            }
        }

        /// <summary>
        /// Provides the transaction gotton from the context.
        /// </summary>
        public static SqlTransaction Transaction
        {
            [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
            get
            {
                SqlTransaction trans = null;

                TransactionContext context = GetTransContext();

                if (context != null)
                {
                    // Stays null until a connection has been assigned to the context.
                    trans = context.Transaction;
                }

                return trans;
            }
        }
    }
}
