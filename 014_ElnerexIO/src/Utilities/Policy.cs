/*
 * Implements a small retry mechanism. Policy.Handle starts a PolicyBuilder with an exception
 * predicate, Or adds more predicates, and WaitAndRetry combines the builder's predicate list with
 * a sequence of sleep durations into a RetryPolicy. ExecuteAsync runs an async action. When it
 * fails with an exception that any predicate accepts, it waits for the next duration and runs the
 * action again, until it succeeds, an exception no predicate accepts is thrown, or the durations
 * run out. Cancellation exceptions are never retried. FullJitter and DecorrelatedJitter make
 * randomized backoff sequences, and BuildDefault uses the decorrelated one. A separate extension
 * rethrows an HttpClient cancellation that was really a timeout as a TimeoutException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Elnerex.IO.Utilities
{
    public static class OperationCanceledExceptionExtension
    {
        /// <summary>
        /// Lets the caller wrap the TimeoutException in another exception; a builder that returns
        /// null falls back to throwing the TimeoutException itself.
        /// </summary>
        public delegate Exception ExceptionBuilder(Exception exception);

        /// <summary>
        /// Returns without throwing when the exception isn't a TaskCanceledException or no timeout
        /// is detected, so the caller must still rethrow the original exception.
        /// </summary>
        public static void ThrowHttpClientTimeoutIfRequired(this OperationCanceledException exception, CancellationToken cancellationToken = default(CancellationToken), ExceptionBuilder exceptionBuilder = null)
        {
            if (exception is TaskCanceledException tce)
            {
                TimeoutException timeoutException = tce.InnerException as TimeoutException;
                if (timeoutException == null)
                {
                    // To distinguish a user canceling from a request that timed out the underlying mechanism provided by the HttpClient
                    if (cancellationToken != default(CancellationToken) && !cancellationToken.IsCancellationRequested) timeoutException = new TimeoutException();
                }

                // Without an inner TimeoutException, a timeout is assumed only when a real token
                // was passed and it isn't cancelled. With the default token nothing is assumed,
                // and the method returns.
                if (timeoutException != null)
                {
                    var newException = exceptionBuilder?.Invoke(timeoutException);
                    if (newException == null)
                        newException = timeoutException;
                    throw newException;
                }

            }
        }
    }

    public class Policy
    {
        public static PolicyBuilder Handle<TException>(Func<TException, bool> exceptionPredicate) where TException : Exception
        {
            // Wraps the typed predicate so it only ever sees TException instances. Other
            // exceptions give false without calling it.
            bool predicate(Exception exception) => 
                exception is TException tException && exceptionPredicate(tException);
            return new PolicyBuilder(predicate);
        }

        public static PolicyBuilder Handle<TException>() where TException : Exception
        {
            return new PolicyBuilder(exception => exception is TException);
        }
    }

    public class PolicyBuilder
    {
        /// <summary>
        /// An exception is retried if any predicate here returns true. The list is handed to
        /// RetryPolicy by reference, so Or calls made after WaitAndRetry also change that policy.
        /// </summary>
        private IList<Func<Exception, bool>> m_exceptionPredicates = new List<Func<Exception, bool>>();

        internal PolicyBuilder(Func<Exception, bool> exceptionPredicate)
        {
            Or(exceptionPredicate);
        }

        /// <summary>
        /// Calling Or() indicates that a different exception should trigger a retry operation.
        /// Can be called multiple times.
        /// </summary>
        public PolicyBuilder Or(Func<Exception, bool> exceptionPredicate)
        {
            m_exceptionPredicates.Add(exceptionPredicate);
            return this;
        }

        public RetryPolicy WaitAndRetry(int retryCount = 1)
        {
            // Every wait is zero, so the action is retried at once, up to retryCount times.
            Func<int, TimeSpan> defaultProvider = attempt => new TimeSpan(0);
            return WaitAndRetry(retryCount, defaultProvider); 
        }

        public RetryPolicy WaitAndRetry(int retryCount, Func<int, TimeSpan> sleepDurationProvider)
        {
            // Apply sleepDurationProvider based on retryCount to construct sleepDurations of type IEnumerable<TimeSpan>.
            var sleepDurations = Enumerable.Range(1, retryCount).Select(sleepDurationProvider);
            // The range starts at 1, so retryCount 3 calls the provider with 1, 2 and 3. Select is
            // lazy, so the provider runs only when a retry is reached, and again on each
            // ExecuteAsync call.
            return WaitAndRetry(sleepDurations);
        }

        public RetryPolicy WaitAndRetry(IEnumerable<TimeSpan> sleepDurations)
        {
            return new RetryPolicy(m_exceptionPredicates, sleepDurations);
        }
    }

    public class RetryPolicy : Policy
    {
        /// <summary>
        /// BuildDefault uses these: four retries, so at most five runs of the action, starting from
        /// a 100 ms base.
        /// </summary>
        public const int cMaxRetries = 4;
        public const int cTimeSlot_ms = 100;
        private readonly IList<Func<Exception, bool>> m_exceptionPredicates;
        private readonly IEnumerable<TimeSpan> m_sleepDurations;

        internal RetryPolicy(IList<Func<Exception, bool>> exceptionPredicates, IEnumerable<TimeSpan> sleepDurations)
        {
            // Both arguments are required. An empty duration sequence is allowed and means the
            // first matching failure is rethrown with no retry.
            if (exceptionPredicates == null || sleepDurations == null)
                throw new ArgumentException();
            m_exceptionPredicates = exceptionPredicates;
            m_sleepDurations = sleepDurations;
        }

        /// <summary>
        /// Iterator: each enumeration starts a new Random and produces new values. The n-th value
        /// is a random fraction of 2^n slots, so with 100 ms the first falls in [0, 200) ms and the
        /// second in [0, 400) ms, with no cap.
        /// </summary>
        public static IEnumerable<TimeSpan> FullJitter(int maxRetries, TimeSpan timeSlot)
        {
            var jitterer = new Random();
            //  backoff & jitter combination is generated using pseudocode below.
            //  sleep = random_between(0, min(cap, base * 2 ** attempt))  
            //          where cap = maximum backoff time, attempt = number of attempts, base = number that causes delay in order of magnitude of desired backoff

            int attempt = 0;
            var base_sleep = timeSlot.TotalMilliseconds;
            var max_sleep = base_sleep;

            while (attempt++ < maxRetries)
            {
                max_sleep = Math.Pow(2, attempt) * base_sleep * jitterer.NextDouble();
                yield return TimeSpan.FromMilliseconds(max_sleep);
            }
        }

        /// <summary>
        /// Each value is the previous one times a random factor in [0, 3), never below the base
        /// slot and with no upper cap. With 100 ms the first is max(100, 300·r), so between 100 and
        /// 300 ms.
        /// </summary>
        public static IEnumerable<TimeSpan> DecorrelatedJitter(int maxRetries, TimeSpan timeSlot)
        {
            var jitterer = new Random();
            //  backoff & jitter combination is generated using pseudocode below.
            //  sleep = min(cap, random_between(base, sleep * decorr_factor))

            int attempt = 0;
            var base_sleep = timeSlot.TotalMilliseconds;
            var max_sleep = base_sleep; 

            while (attempt++ < maxRetries)
            {
                max_sleep = Math.Max(base_sleep, max_sleep * 3 * jitterer.NextDouble());
                yield return TimeSpan.FromMilliseconds(max_sleep);
            }
        }

        public async Task<T> ExecuteAsync<T>(Func<Task<T>> action, CancellationToken? cancellationToken = null)
        {
            T res = default;
            // A new enumerator per call gives each ExecuteAsync the full set of retries and, for
            // the jitter iterators, new random delays.
            IEnumerator<TimeSpan> sleepEnumerator = m_sleepDurations.GetEnumerator();

            bool again;
            do
            {
                try
                {
                    res = await action();
                    again = false;
                }
                catch (OperationCanceledException)
                {
                    //  Do not retry cancellation exceptions
                    throw;
                }
                catch (Exception exception)
                {
                    // Retries only when some predicate matches and a duration is left. MoveNext
                    // runs only after a match, so failures no predicate accepts don't use up
                    // durations.
                    again = m_exceptionPredicates.FirstOrDefault(predicate =>
                        predicate(exception)) != null && sleepEnumerator.MoveNext();

                    if (again)
                    {
                        _ = sleepEnumerator.Current;
                        // Cancelling the optional token makes Task.Delay throw from inside the
                        // catch block, which ends the loop with that cancellation.
                        await Task.Delay(sleepEnumerator.Current, cancellationToken ?? CancellationToken.None);
                    }
                    else 
                        throw;
                }
            } while (again);
            // res changes only on a successful run, so the value returned is always the action's
            // own result.
            return res;
        }

        /// <summary>
        /// Follows the same retry loop as the generic overload, but returns no result.
        /// </summary>
        public async Task ExecuteAsync(Func<Task> action, CancellationToken? cancellationToken = null)
        {
            IEnumerator<TimeSpan> sleepEnumerator = m_sleepDurations.GetEnumerator();

            bool again;
            do
            {
                try
                {
                    await action();
                    again = false;
                }
                catch (OperationCanceledException)
                {
                    //  Do not retry cancellation exceptions
                    throw;
                }
                catch (Exception exception)
                {
                    again = m_exceptionPredicates.FirstOrDefault(predicate =>
                        predicate(exception)) != null && sleepEnumerator.MoveNext();
                    if (again)
                    {
                        _ = sleepEnumerator.Current;
                        await Task.Delay(sleepEnumerator.Current, cancellationToken ?? CancellationToken.None);
                    }
                    else
                        throw;
                }
            } while (again);

        }

        public static RetryPolicy BuildDefault<TException>(Func<TException, bool> exceptionPredicate) where TException : Exception
        {
            // The policy holds a single DecorrelatedJitter iterator, which starts again from the
            // base slot on every ExecuteAsync.
            return Policy.Handle(exceptionPredicate).WaitAndRetry(DecorrelatedJitter(cMaxRetries, TimeSpan.FromMilliseconds(cTimeSlot_ms)));
        }

        public static RetryPolicy BuildDefault<TException>() where TException : Exception
        {
            return Policy.Handle<TException>().WaitAndRetry(DecorrelatedJitter(cMaxRetries, TimeSpan.FromMilliseconds(cTimeSlot_ms)));
        }
    }
}
