using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac
{
    partial class FormatBarStyle
    {
        [Outlet]
        AppKit.NSTabView barTextTabView { get; set; }

        [Outlet]
        StrictComboBox bottomComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField bottomLabel { get; set; }

        [Outlet]
        AppKit.NSTextField bottomLabelSample { get; set; }

        [Outlet]
        AppKit.NSTextField finishColorLabel { get; set; }

        [Outlet]
        AppKit.NSColorWell finishColorWell { get; set; }

        [Outlet]
        AppKit.NSTextField finishLabel { get; set; }

        [Outlet]
        AppKit.NSPopUpButton finishShape { get; set; }

        [Outlet]
        AppKit.NSTextField finishShapeLabel { get; set; }

        [Outlet]
        AppKit.NSPopUpButton finishType { get; set; }

        [Outlet]
        AppKit.NSTextField finishTypeLabel { get; set; }

        [Outlet]
        StrictComboBox insideComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField insideLabel { get; set; }

        [Outlet]
        AppKit.NSTextField insideLabelSample { get; set; }

        [Outlet]
        StrictComboBox leftComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField leftLabel { get; set; }

        [Outlet]
        AppKit.NSTextField leftLabelSample { get; set; }

        [Outlet]
        AppKit.NSTextField middleColorLabel { get; set; }

        [Outlet]
        AppKit.NSColorWell middleColorWell { get; set; }

        [Outlet]
        AppKit.NSTextField middleLabel { get; set; }

        [Outlet]
        AppKit.NSPopUpButton middlePattern { get; set; }

        [Outlet]
        AppKit.NSTextField middlePatternLabel { get; set; }

        [Outlet]
        AppKit.NSPopUpButton middleShape { get; set; }

        [Outlet]
        AppKit.NSTextField middleShapeLabel { get; set; }

        [Outlet]
        StrictComboBox rightComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField rightLabel { get; set; }

        [Outlet]
        AppKit.NSTextField rightLabelSample { get; set; }

        [Outlet]
        AppKit.NSView sampleBar { get; set; }

        [Outlet]
        AppKit.NSTextField sampleLabel { get; set; }

        [Outlet]
        AppKit.NSTabViewItem shapeTabView { get; set; }

        [Outlet]
        AppKit.NSTextField startColorLabel { get; set; }

        [Outlet]
        AppKit.NSColorWell startColorWell { get; set; }

        [Outlet]
        AppKit.NSTextField startLabel { get; set; }

        [Outlet]
        AppKit.NSPopUpButton startShape { get; set; }

        [Outlet]
        AppKit.NSTextField startShapeLabel { get; set; }

        [Outlet]
        AppKit.NSPopUpButton startType { get; set; }

        [Outlet]
        AppKit.NSTextField startTypeLabel { get; set; }

        [Outlet]
        AppKit.NSTabViewItem textTabView { get; set; }

        [Outlet]
        StrictComboBox topComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField topLabel { get; set; }

        [Outlet]
        AppKit.NSTextField topLabelSample { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (sampleLabel != null)
            {
                sampleLabel.Dispose();
                sampleLabel = null;
            }

            if (barTextTabView != null)
            {
                barTextTabView.Dispose();
                barTextTabView = null;
            }

            if (startLabel != null)
            {
                startLabel.Dispose();
                startLabel = null;
            }

            if (finishLabel != null)
            {
                finishLabel.Dispose();
                finishLabel = null;
            }

            if (startShapeLabel != null)
            {
                startShapeLabel.Dispose();
                startShapeLabel = null;
            }

            if (startTypeLabel != null)
            {
                startTypeLabel.Dispose();
                startTypeLabel = null;
            }

            if (startColorLabel != null)
            {
                startColorLabel.Dispose();
                startColorLabel = null;
            }

            if (middleShapeLabel != null)
            {
                middleShapeLabel.Dispose();
                middleShapeLabel = null;
            }

            if (middleColorLabel != null)
            {
                middleColorLabel.Dispose();
                middleColorLabel = null;
            }

            if (finishShapeLabel != null)
            {
                finishShapeLabel.Dispose();
                finishShapeLabel = null;
            }

            if (finishTypeLabel != null)
            {
                finishTypeLabel.Dispose();
                finishTypeLabel = null;
            }

            if (finishColorLabel != null)
            {
                finishColorLabel.Dispose();
                finishColorLabel = null;
            }

            if (leftLabel != null)
            {
                leftLabel.Dispose();
                leftLabel = null;
            }

            if (rightLabel != null)
            {
                rightLabel.Dispose();
                rightLabel = null;
            }

            if (topLabel != null)
            {
                topLabel.Dispose();
                topLabel = null;
            }

            if (bottomLabel != null)
            {
                bottomLabel.Dispose();
                bottomLabel = null;
            }

            if (insideLabel != null)
            {
                insideLabel.Dispose();
                insideLabel = null;
            }

            if (middlePatternLabel != null)
            {
                middlePatternLabel.Dispose();
                middlePatternLabel = null;
            }

            if (middleLabel != null)
            {
                middleLabel.Dispose();
                middleLabel = null;
            }

            if (shapeTabView != null)
            {
                shapeTabView.Dispose();
                shapeTabView = null;
            }

            if (textTabView != null)
            {
                textTabView.Dispose();
                textTabView = null;
            }

            if (bottomComboBox != null)
            {
                bottomComboBox.Dispose();
                bottomComboBox = null;
            }

            if (bottomLabelSample != null)
            {
                bottomLabelSample.Dispose();
                bottomLabelSample = null;
            }

            if (finishColorWell != null)
            {
                finishColorWell.Dispose();
                finishColorWell = null;
            }

            if (finishShape != null)
            {
                finishShape.Dispose();
                finishShape = null;
            }

            if (finishType != null)
            {
                finishType.Dispose();
                finishType = null;
            }

            if (insideComboBox != null)
            {
                insideComboBox.Dispose();
                insideComboBox = null;
            }

            if (insideLabelSample != null)
            {
                insideLabelSample.Dispose();
                insideLabelSample = null;
            }

            if (leftComboBox != null)
            {
                leftComboBox.Dispose();
                leftComboBox = null;
            }

            if (leftLabelSample != null)
            {
                leftLabelSample.Dispose();
                leftLabelSample = null;
            }

            if (middleColorWell != null)
            {
                middleColorWell.Dispose();
                middleColorWell = null;
            }

            if (middlePattern != null)
            {
                middlePattern.Dispose();
                middlePattern = null;
            }

            if (middleShape != null)
            {
                middleShape.Dispose();
                middleShape = null;
            }

            if (rightComboBox != null)
            {
                rightComboBox.Dispose();
                rightComboBox = null;
            }

            if (rightLabelSample != null)
            {
                rightLabelSample.Dispose();
                rightLabelSample = null;
            }

            if (sampleBar != null)
            {
                sampleBar.Dispose();
                sampleBar = null;
            }

            if (startColorWell != null)
            {
                startColorWell.Dispose();
                startColorWell = null;
            }

            if (startShape != null)
            {
                startShape.Dispose();
                startShape = null;
            }

            if (startType != null)
            {
                startType.Dispose();
                startType = null;
            }

            if (topComboBox != null)
            {
                topComboBox.Dispose();
                topComboBox = null;
            }

            if (topLabelSample != null)
            {
                topLabelSample.Dispose();
                topLabelSample = null;
            }
        }
    }
}
