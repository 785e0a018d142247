// Stand-in for the host's sequence controller (torneTec.ControlDeskSequenceController): its sequences, their
// contexts and the controller that hands out the sequences its host (a test, the example) gives it.
using System;
using System.Collections.Generic;

namespace torneTec.ControlDeskSequenceController.Enums
{
    public enum SequenceTypes { StopLocalMeasurement, StopLocalOnlineCalibration, ContextChangeTransportLayer }
}

namespace torneTec.ControlDeskSequenceController.Interfaces
{
    using torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer;

    public interface ICSCMessages
    {
        void AddMessage(int messageStack);
    }

    public interface ICSCContext
    {
        bool ContinueSequence { get; set; }
        ICSCMessages Messages { get; }
    }

    public interface ICSCResult
    {
        bool Success { get; }
    }

    public interface ICSCSequence
    {
        ICSCContext CreateInitialContext();
        ICSCResult Run(ICSCContext context);
    }

    [System.Runtime.InteropServices.Guid("e91da733-a9ce-4f4c-a418-e97d0c60888f")]
    public interface ISequenceController
    {
        ICSCContext CurrentContext { get; }
        ICSCSequence GetSequence(torneTec.ControlDeskSequenceController.Enums.SequenceTypes type);
    }

    public interface ICSCContextStopLocalMeasurement
    {
        string[] AffectedPlatforms { get; set; }
    }

    public interface ICSCContextStopLocalOnlineCalibration
    {
        string[] AffectedPlatforms { get; set; }
    }

    public interface ICSCContextChangeTransportLayer : ICSCContext
    {
        object VariableDescription { get; set; }
        string PlatformId { get; set; }
        IRasterService RasterService { get; set; }
        string OldTransportLayerName { get; set; }
        string NewTransportLayerName { get; set; }
    }
}

namespace torneTec.ControlDeskSequenceController.Interfaces.Context
{
    public interface ICSCContextCreateRasterService
    {
        object RasterService { set; }
    }
}

namespace torneTec.ControlDeskSequenceController.Helpers
{
    using torneTec.Common.DSERRORMODULEWRAPPERLib3;
    using torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer;
    using torneTec.ControlDeskSequenceController.Enums;
    using torneTec.ControlDeskSequenceController.Interfaces;

    /// <summary>
    /// A sequence of the controller: its run hands its context to what the host gives it. While it runs, its
    /// context is the controller's current one and collects the message stacks of the errors met, which are
    /// shown when the run ends; it succeeds when the run did not stop it.
    /// </summary>
    public class Sequence : ICSCSequence
    {
        [ThreadStatic]
        internal static ICSCContext s_Running;

        private readonly Action<Context> run;

        protected Sequence(Action<Context> run) { this.run = run; }

        public ICSCContext CreateInitialContext() { return new Context(); }

        public ICSCResult Run(ICSCContext context)
        {
            var running = (Context)context;
            ICSCContext outer = s_Running;
            s_Running = running;
            try
            {
                run(running);
            }
            finally
            {
                s_Running = outer;
                running.MessageStacks.ForEach(stack => new MessageModuleImplClass().Display(stack, 1));
                running.MessageStacks.Clear();
            }

            return running;
        }

        public sealed class Context : ICSCContextStopLocalMeasurement, ICSCContextStopLocalOnlineCalibration, ICSCContextChangeTransportLayer, ICSCResult, ICSCMessages
        {
            internal List<int> MessageStacks { get; } = new List<int>();
            public bool ContinueSequence { get; set; } = true;
            public ICSCMessages Messages => this;
            public bool Success => ContinueSequence;
            public string[] AffectedPlatforms { get; set; }
            public object VariableDescription { get; set; }
            public string PlatformId { get; set; }
            public IRasterService RasterService { get; set; }
            public string OldTransportLayerName { get; set; }
            public string NewTransportLayerName { get; set; }

            public void AddMessage(int messageStack) { MessageStacks.Add(messageStack); }
        }
    }

    /// <summary>A stop sequence: its run hands the affected platforms of its context to the host.</summary>
    public class PlatformsSequence : Sequence
    {
        public PlatformsSequence(Action<string[]> run) : base(context => run(context.AffectedPlatforms)) { }
    }

    /// <summary>The context-change sequence of the transport layer: its run hands the context to the host.</summary>
    public class ChangeTransportLayerSequence : Sequence
    {
        public ChangeTransportLayerSequence(Action<ICSCContextChangeTransportLayer> run) : base(run) { }
    }

    /// <summary>The sequence controller with the sequences the host hands it; its current context is that of the sequence running.</summary>
    public class SequenceController : ISequenceController
    {
        public Dictionary<SequenceTypes, ICSCSequence> Sequences { get; } = new Dictionary<SequenceTypes, ICSCSequence>();

        public ICSCContext CurrentContext => Sequence.s_Running;

        public ICSCSequence GetSequence(SequenceTypes type) { return Sequences.TryGetValue(type, out ICSCSequence sequence) ? sequence : null; }
    }
}
