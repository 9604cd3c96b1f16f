/*
 * Integer codes naming kinds of usage items.
 */
namespace Velvario.CommonAppLogic.Useful
{
    public enum UsageItemTypes
    {
        NONE = 0,
        UNASSIGNED =1,
        UNASSIGNED_SUBPRJ =2,
        RESOURCE = 3, 
        /// <summary>
        /// Values don't follow declaration order; TASK is 4.
        /// </summary>
        RESOURCE_RP = 5,
        TASK = 4,
        TASK_RP = 6,
        ASSIGNMENT = 7,
        ASSIGNMENT_RP=8
    };


}
