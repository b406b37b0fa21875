// Stand-in for Awesome.Worker's BaseWorker: runs Elapsed on its interval from its creation until disposed.
using System;
using System.Threading;
using Serilog;

namespace Awesome.Worker.Base
{
    public abstract class BaseWorker : IDisposable
    {
        private readonly string _name;
        private readonly ILogger _logger;
        private readonly Timer _timer;

        /// <param name="start">Whether the worker starts running at once.</param>
        protected BaseWorker(string name, TimeSpan interval, bool start, ILogger logger)
        {
            _name = name;
            _logger = logger;
            _timer = new Timer(_ => Tick(), null, start ? interval : Timeout.InfiniteTimeSpan, interval);
        }

        public abstract void Elapsed();

        private void Tick()
        {
            try
            {
                Elapsed();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Worker {WorkerName} failed", _name);
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
