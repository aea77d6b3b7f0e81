/*
 * View model for a block-wide alarm that has no per-pin alarms and no reference images, and that
 * reports a single fixed alarm type.
 */
using System.Collections.Generic;

namespace Peldevio.AOI.SPC
{
    public sealed class GlobalAlarmViewModel : AlarmedItemViewModel
    {
        public new GlobalAlarm Model => (GlobalAlarm)base.Model;

        internal GlobalAlarmViewModel(GlobalAlarm model)
            : base(model)
        {
            Model.ViewModel = this;
            Alarms = new AlarmViewModel[0];
            ReferenceImages = new ImageViewModel[0];
        }

        /// <summary>
        /// Writes state and defects straight into the model, then raises change notifications for
        /// both properties.
        /// </summary>
        public override void SetDefects(short state, string defects)
        {
            Model.State = state;
            Model.Defects = defects;
            OnPropertyChanged(nameof(State));
            OnPropertyChanged(nameof(Defects));
        }

        /// <summary>
        /// Uses the same name as one entry in DefectTypeProvider's defect list.
        /// </summary>
        public override IEnumerable<string> AlarmTypes { get { yield return "异物"; } }
    }
}
