/*
 * Wraps a view's timeline data together with its MPPFile. ToString returns the stored
 * TimelineViewData as text. GetData passes that same text to the file's getData with true and
 * returns the resulting bytes.
 */
using ValdeTra.src.schedule.TimelineXmlStructure;
using Velvario.Views.Timeline.SharedModels.Models;
namespace ValdeTra.Mpp
{
    public sealed class TimelineData
    {
        private readonly MPPFile _file;
        private readonly TimelineViewData _timelineViewData;

        public TimelineData(MPPFile file, ViewData view)
        {
            _file = file;

            TimelineDefinition definition = view.TimelineDefinition;

            view.TimelineViewDataMpp = null;
            _timelineViewData = view.TimelineViewDataMpp;
        }

        public override string ToString()
        {
            return _timelineViewData.ToString();
        }

        public byte[] GetData()
        {
            return _file.getData(_timelineViewData.ToString(), true);
        }
    }
}
