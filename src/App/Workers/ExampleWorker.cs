/*
 * A worker built on BaseWorker with an empty Elapsed; its constructor passes the base a fixed
 * name, a ten-second span and a true flag.
 */
using Awesome.Worker.Base;
using Plugin.Sdk.Attributes;
using Serilog;
using System;

namespace Plugin.App.Workers
{
    /// <summary>
    /// The attribute marks the type for the CreateAllWithPrecreationAttribute step in EntryPoint.
    /// </summary>
    [Precreation]
    public class ExampleWorker : BaseWorker
    {

        #region Constructor

        public ExampleWorker(ILogger logger) : base("ExampleWorker", TimeSpan.FromSeconds(10), true, logger)
        {
        }
        
        #endregion
        
        #region Methods

        /// <summary>
        /// Сработка воркера
        /// </summary>
        public override void Elapsed()
        {
        }

        #endregion
    }
}
