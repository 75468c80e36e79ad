using AtBatch21ApplicationInterface;

namespace Cynevel.IP21Batch
{
    /// <summary>
    /// Plain record of one step's times within a batch and phase.
    /// </summary>
    public class StepInformation
    {

        public string BatchName;

        public string PhaseName;

        public string StepName;

        public BatchTimes StepTimes;

        public bool UseEndTimeAsStartTime;

        /// <summary>
        /// Initializes an instance of StepInformation with the
        /// given values.
        /// </summary>
        /// <param name="BatchNameParameter"> Batch name. </param>
        /// <param name="PhaseNameParameter"> Phase name. </param>
        /// <param name="StepNameParameter"> Step name. </param>
        /// <param name="StepTimesParameter"> Step times. </param>
        /// <param name="UseEndTimeAsStartTimeParameter"> Use true if step start time is not available, i.e. the batch end time will be used instead. </param>
        public StepInformation (string BatchNameParameter, string PhaseNameParameter, string StepNameParameter,
                                BatchTimes StepTimesParameter, bool UseEndTimeAsStartTimeParameter = false)
        {
            this.BatchName = BatchNameParameter;
            this.PhaseName = PhaseNameParameter;
            this.StepName = StepNameParameter;
            // BatchTimes is a struct, so this field holds its own copy; later changes to the
            // caller's value do not reach it.
            this.StepTimes = StepTimesParameter;
            this.UseEndTimeAsStartTime = UseEndTimeAsStartTimeParameter;
        }

    }

}
