/*
 * Logs the outcome of a leveling run by turning the stored LevelingResult into a fixed sentence.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class LevelingResultActivity : UserActivityEntry
    {
        public LevelingResult LevelingResult { get; set; }

        public LevelingResultActivity(String user) : base(user) { }

        public override string GetAction() { return "Leveling Result"; }

        /// <summary>
        /// Each of the five handled outcomes has its own sentence, and the rejected and applied
        /// ones name the user as the actor. Any other value falls through the switch to the empty
        /// string.
        /// </summary>
        public override string GetDetails()
        {
            switch(this.LevelingResult)
            {
                case LevelingResult.LevelingNotNeeded:
                    return "Leveling not needed";
                case LevelingResult.SolutionNotFound:
                    return "Leveling solution not found";
                case LevelingResult.SolutionFound:
                    return "Leveling solution found";
                case LevelingResult.SolutionRejected:
                    return "Leveling solution rejected by user";
                case LevelingResult.SolutionApplied:
                    return "Leveling solution applied by user";
            }
            return "";
        }
    }
}
