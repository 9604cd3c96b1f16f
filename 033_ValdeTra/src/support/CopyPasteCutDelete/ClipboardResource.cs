/*
 * Snapshot of one resource held as plain serializable fields. SetFieldFrom copies the main
 * resource properties, turning most rich values into ToString text and unwrapping wrapper objects
 * to their enum or decimal. SetOtherFields then walks a shared list of extra resource field types
 * and keeps only values that are not default.
 */
using System.Collections.Generic;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.support.SharedMPPFieldTypes;
using Resource = ValdeTra.Mpp.Resource;

namespace ValdeTra.support.CopyPasteCutDelete
{
    public class ClipboardResource
    {
        public string BaseCalendar;
        public string BaselineCost;
        public string BaselineWork;
        public MPPBookingTypeEnum BookingType;
        public string Code;
        public string CostPerUse;
        public string Group;
        public string Hyperlink;
        public string HyperlinkAddress;
        public string HyperlinkSubAddress;
        public string Initials;
        public string MaterialLabel;
        public string Name;
        public string Notes;
        public List<FieldTypeAndValue> OtherFields = new List<FieldTypeAndValue>();
        public decimal OvertimeRate;
        public string StandardRate;
        public MPPResourceTypeEnum Type;
        public MPPWorkgroupEnum Workgroup;
        public string MaxUnits;

        /// <summary>
        /// Leaves every field at its default and OtherFields empty.
        /// </summary>
        public ClipboardResource()
        {
        }

        public ClipboardResource(Resource resource)
        {
            SetFieldFrom(resource);
        }

        public void SetFieldFrom(Resource resource)
        {
            Name = resource.Name;
            Initials = resource.Initials;
            Group = resource.Group;
            BaseCalendar = resource.BaseCalendar;
            // Rates, costs, baseline values and MaxUnits are stored as ToString text, except
            // OvertimeRate, which keeps the numeric Cost.
            StandardRate = resource.StandardRate.ToString();
            OvertimeRate = resource.OvertimeRate.Cost;
            Code = resource.Code;
            CostPerUse = resource.CostPerUse.ToString();
            Notes = resource.Notes;
            Hyperlink = resource.Hyperlink;
            HyperlinkAddress = resource.HyperlinkAddress;
            HyperlinkSubAddress = resource.HyperlinkSubAddress;
            // Workgroup and BookingType are copied only when present. When absent they keep the
            // enum default rather than becoming null.
            if (resource.Workgroup != null)
                Workgroup = resource.Workgroup.Workgroup;
            MaterialLabel = resource.MaterialLabel;
            Type = resource.Type.ResourceType;
            if (resource.BookingType != null)
                BookingType = resource.BookingType.BookingType;
            BaselineCost = resource.BaselineCost.ToString();
            BaselineWork = resource.BaselineWork.ToString();
            MaxUnits = resource.MaxUnits.ToString();
            SetOtherFields(resource);
        }

        /// <summary>
        /// Reads each listed extra field by its type and skips null values and values the helper
        /// treats as default, so OtherFields lists only values that differ from default. A value
        /// with no shared form is stored as its ToString text.
        /// </summary>
        private void SetOtherFields(Resource task)
        {
            foreach (var taskOtherField in OthersFieldsHelper.OtherResourceFieldsList)
            {
                var taskPropertyValue = MPPFields.GetResourcePropertyValue(taskOtherField, task);
                if (taskPropertyValue == null)
                {
                    continue;
                }
                var sharedObject = SharedMPPFieldUtils.GetSharedObject(taskPropertyValue);
                if (sharedObject == null)
                {
                    sharedObject = taskPropertyValue.ToString();
                }
                if (OthersFieldsHelper.IsSharedObjectDefault(sharedObject))
                {
                    continue;
                }
                OtherFields.Add(new FieldTypeAndValue()
                {
                    FieldType = taskOtherField,
                    Value = sharedObject
                });
            }
        }
    }
}
