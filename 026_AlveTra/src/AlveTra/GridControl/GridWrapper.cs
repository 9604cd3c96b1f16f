/*
 * Creates an SGanttChart and gives the chart and its ganttControl the same size, exposing the
 * chart through s.
 */
using AlveTra.PseudoDrawing;
using AlveTra.Screens;

namespace AlveTra.GridControl {
    public class GridWrapper {
        public SGanttChart s;

        public GridWrapper(Size size) {
            this.s = new SGanttChart();
            this.s.Size = size;
            this.s.ganttControl.Size = size;
        }
    }
}
