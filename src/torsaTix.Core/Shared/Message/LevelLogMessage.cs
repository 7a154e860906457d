using MvvmCross.Plugin.Messenger;
using torsaTix.Model;

namespace torsaTix.Shared.Message
{
    /// <summary>A level log record read (LogMeasure), or Clear: the shown log is to be emptied.</summary>
    public class LevelLogMessage : MvxMessage
    {
        public LevelLogMessage(object sender) : base(sender)
        {
        }

        public bool Clear { get; set; }

        public LSP100Log LogMeasure { get; set; }
    }
}
