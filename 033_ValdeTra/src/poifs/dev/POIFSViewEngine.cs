/*
 * Turns an object tree into a list of text lines. A viewable object adds its short description,
 * and with drilldown on, its children follow recursively one level deeper each. The children are
 * taken from an array or an iterator, whichever the object prefers. Any other object adds its
 * ToString.
 */
using System;
using System.Collections.Generic;
using ValdeTra.Support.Collections;
using PVF = ValdeTra.poifs.dev.POIFSViewable;

namespace ValdeTra.poifs.dev
{
    class POIFSViewEngine
    {
        private static readonly String _EOL = System.Environment.NewLine;

        internal static ArrayList inspectViewable(Object viewable, bool drilldown,
                                         int indentLevel, String indentString)
        {
            ArrayList lines = new ArrayList();
            if (viewable is PVF)
            {
                PVF pvf = (PVF)viewable;
                
                lines.Add(indent(indentLevel, indentString,
                        pvf.ShortDescription));
                
                if (drilldown)
                {
                    // allow the object to determine the best way to produce output
                    if (pvf.preferArray())
                    {
                        Object[] arr = pvf.ViewableArray;
                        for (int k = 0; k < arr.Length; k++)
                        {
                            // Each child's lines are appended right after its parent's line, so
                            // the list comes out in depth-first pre-order.
                            lines.AddRange(inspectViewable(arr[k], drilldown, indentLevel + 1, indentString));
                        }
                    } else
                    {
                        IEnumerator<Object> iterator = pvf.ViewableIterator;
                        while (iterator.MoveNext())
                        {
                            lines.AddRange(inspectViewable(iterator.Current, drilldown, indentLevel + 1, indentString));
                        }
                    }
                }
            }
            else
            {
                lines.Add(indent(indentLevel, indentString, viewable.ToString()));
            }
            return lines;
        }
        /// <summary>
        /// Returns data unchanged, so the output lines carry no indentation and the level and
        /// indent string have no effect.
        /// </summary>
        private static String indent(int indentLevel, String indentString,
                                      String data)
        {
            return data;
        }
    }
}
