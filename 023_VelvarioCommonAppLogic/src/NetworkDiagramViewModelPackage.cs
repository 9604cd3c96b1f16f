/*
 * Holds the diagram result: the node list and the predecessor-to-successor links between nodes.
 * Each node builds, from its task, the text lines, border style and colours to draw, while parent,
 * children and gridCoordinates are set by the layout code. Height measures how many rows a node's
 * subtree spans from its own row, which the layout uses to stack siblings.
 */
using ValdeTra.Mpp;
using System;
using System.Collections.Generic;

namespace Velvario.CommonAppLogic
{
    public class NetworkDiagramViewModelPackage : IViewModelPackage
    {
        public List<NetworkDiagramNodeViewModelPackage> nodes = new List<NetworkDiagramNodeViewModelPackage>();

        /// <summary>
        /// Each tuple is (predecessor, successor); after layout, Item1 sits in a column to the left
        /// of Item2.
        /// </summary>
        public List<Tuple<NetworkDiagramNodeViewModelPackage, NetworkDiagramNodeViewModelPackage>> links = new List<Tuple<NetworkDiagramNodeViewModelPackage, NetworkDiagramNodeViewModelPackage>>();

        public class NetworkDiagramNodeViewModelPackage : IViewModelPackage
        {
            public enum NetworkDiagramNodeShape
            {
                Square,
                Diamond,
                Parallelogram
            }

            /// <summary>
            /// Set by the layout from outline levels; stays null for top-level nodes.
            /// </summary>
            internal NetworkDiagramNodeViewModelPackage parent;
            public MPPPoint gridCoordinates;
            public MPPColor fillColor;
            public MPPColor strokeColor;
            private Lang lang;
            public Task task;
            /// <summary>
            /// Filled by the layout in list order, so the last entry is the most recently placed
            /// child.
            /// </summary>
            internal List<NetworkDiagramNodeViewModelPackage> children = new List<NetworkDiagramNodeViewModelPackage>();
            public List<string> textStrings = new List<string>();
            public NetworkDiagramNodeShape shape;
            public bool stroked;
            public bool doubleStroked;

            internal NetworkDiagramNodeViewModelPackage(Task task, Lang lang = null)
            {
                this.task = task;
                this.lang = lang;
                // Any progress gives a single border, and a task at 100 percent also gets a double
                // border.
                if (task.PercentComplete.Percent > 0)
                {
                    stroked = true;
                    if (task.PercentComplete.Percent == 100)
                    {
                        doubleStroked = true;
                    }
                }

                // Labels come from lang keys when a lang is given and from the English literals
                // below otherwise; both branches add the same lines in the same order.
                if (lang != null)
                {
                    textStrings.Add(task.Name);

                    textStrings.Add((task.Milestone ? GetText("kFRMNetwork_MileStart") : GetText("kFRMNetwork_Start")) + " " + task.Start.ToShortDate());

                    textStrings.Add(GetText("kFRMNetwork_ID") + " " + task.ID.ToString());
                    // Milestones show only name, date and ID. Other tasks also show finish and
                    // duration, then percent complete for summary tasks or resource names for the
                    // rest.
                    if (!task.Milestone)
                    {
                        textStrings.Add(GetText("kFRMNetwork_Finish") + " " + task.Finish.ToShortDate());

                        textStrings.Add((GetText("kFRMNetwork_Dur") + " " + task.GetTaskFieldText(Column.TASK_DURATION, task.ParentFile.OptionsViewDate.Default, task.ParentFile.Lang)));


                        textStrings.Add(task.Summary ? (GetText("kFRMNetwork_Compl") + " " + task.GetTaskFieldText(Column.TASK_PERCENT_COMPLETE, task.ParentFile.OptionsViewDate.Default, task.ParentFile.Lang)) : (GetText("kFRMNetwork_Res") + " " + task.GetTaskFieldText(Column.TASK_RESOURCE_NAMES, task.ParentFile.OptionsViewDate.Default, task.ParentFile.Lang)));

                    }
                }
                else
                {
                    textStrings.Add(task.Name);

                    textStrings.Add((task.Milestone ? "Milestone Date: " : "Start: ") + task.Start.ToShortDate());

                    textStrings.Add("ID: " + task.ID.ToString());
                    if (!task.Milestone)
                    {
                        textStrings.Add("Finish: " + task.Finish.ToShortDate());

                        textStrings.Add("Dur: " + task.GetTaskFieldText(Column.TASK_DURATION, task.ParentFile.OptionsViewDate.Default, task.ParentFile.Lang));


                        textStrings.Add(task.Summary ? ("Comp: " + task.GetTaskFieldText(Column.TASK_PERCENT_COMPLETE, task.ParentFile.OptionsViewDate.Default, task.ParentFile.Lang)) : ("Res: " + task.GetTaskFieldText(Column.TASK_RESOURCE_NAMES, task.ParentFile.OptionsViewDate.Default, task.ParentFile.Lang)));

                    }
                }
                // Critical tasks get a red border on white; others get a blue border on a fill
                // with RGB components 224, 255, 255.
                if (task.Critical)
                {
                    strokeColor = MPPColor.Red;
                    fillColor = MPPColor.White;
                }
                else
                {
                    strokeColor = MPPColor.Blue;
                    fillColor = MPPColor.FromArgb(224, 255, 255);
                }
            }

            /// <summary>
            /// Looks up a label in lang and passes it through MPPUtility.RemoveAmp; this is only
            /// reached when lang is not null.
            /// </summary>
            private string GetText(string key)
            {
                return ValdeTra.Mpp.MPPUtility.RemoveAmp(lang.ValueForKey(key));
            }

            /// <summary>
            /// Rows spanned from this node's row to the bottom of its deepest child subtree, at
            /// least 1. Example: a node at row 2 with one leaf child at row 2 gives 1, while a
            /// child at row 4 with Height 2 gives 4 - 2 + 2 = 4. It recurses through children using
            /// their current coordinates, so the value changes as the layout moves nodes.
            /// </summary>
            internal int Height
            {
                get
                {
                    if (children.Count == 0)
                    {
                        return 1;
                    }
                    else
                    {
                        int sumHeight = 0;
                        foreach (NetworkDiagramNodeViewModelPackage child in children)
                        {
                            if (sumHeight < (child.gridCoordinates.Y - gridCoordinates.Y + child.Height))
                            {
                                sumHeight = child.gridCoordinates.Y - gridCoordinates.Y + child.Height;
                            }
                        }

                        return Math.Max(1, sumHeight);
                    }
                }
            }
        }
    }
}
