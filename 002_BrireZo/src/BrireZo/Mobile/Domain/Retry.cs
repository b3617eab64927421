using System;
using System.Collections.Generic;
using System.Linq;

namespace BrireZo.Mobile.Domain
{
    public class RetryException : Exception
    {
        public RetryException()
        {
        }
    }

    public class RetryAction
    {
        public int Id { get; set; }

        public Action Action { get; set; }

        public int NumberOfTries { get; set; }
    }

    /// <summary>
    /// Static registry of pending calls. Each call keeps its id until it finishes, so a failed call
    /// can be run once more. The list is locked, as calls finish on the threads of their answers.
    /// </summary>
    public class Retry
    {
        private static List<RetryAction> _actions = new List<RetryAction>();

        /// <summary>
        /// Create action reservation for retry function
        /// </summary>
        /// <returns>Id of the reservated action</returns>
        public static int Reserve()
        {
            // Ids continue from the last entry in the list. Once the list is empty, they start
            // again at 1.
            int id = 1;
            lock (_actions)
            {
                if(_actions.Count > 0)
                {
                    // For example, if the last entry has id 7, the next id is 8, even when earlier
                    // entries were removed.
                    id = _actions[_actions.Count - 1].Id + 1;
                }
                _actions.Add(new RetryAction { Id = id });
            }

            return id;
        }

        public static void StartAction(Action action, int actionId)
        {
            RetryAction retryAction;
            lock (_actions) retryAction = _actions.FirstOrDefault(a => a.Id == actionId);
            if (retryAction != null)
            {
                retryAction.Action = action;
                action();
            }
            else
            {
                throw new Exception("ActionId is unknown");
            }
        }

        public static void ActionFinished(int actionId)
        {
            lock (_actions)
            {
                var retryAction = _actions.FirstOrDefault(a => a.Id == actionId);
                if (retryAction != null)
                {
                    _actions.Remove(retryAction);
                }
            }
        }

        /// <summary>
        /// Re-runs a stored action at most once. It returns false once that one retry has been
        /// used.
        /// </summary>
        public static bool ExecuteAction(int actionId)
        {
            RetryAction retryAction;
            lock (_actions) retryAction = _actions.FirstOrDefault(a => a.Id == actionId);
            if (retryAction == null)
            {
                throw new ArgumentNullException("action");
            }
            else
            {
                // A start through StartAction is not counted, so this allows one run beyond the
                // first.
                if (retryAction.NumberOfTries < 1)
                {
                    retryAction.NumberOfTries++;
                    retryAction.Action();
                    return true;
                }
                return false;
            }
        }

        public static void RetryAction(Action action, int tries, int time)
        {
        }
    }
}
