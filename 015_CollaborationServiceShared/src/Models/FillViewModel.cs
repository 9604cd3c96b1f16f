/*
 * Carries the inputs of a fill operation as settable properties: source unique ids, selected field
 * types, the fill kind and target row indexes.
 */
using ValdeTra.support;
using System;
using System.Collections.Generic;

namespace CollaborationService.Shared.Models
{
    public class FillViewModel
    {

        public List<int> FillFromUniqueIds { set; get; }
        public List<int> SelectedFieldType { set; get; }
        public ValdeTra.support.Fill.FillType Type { set; get; }
        public List<int> FillToItemsRowIndex {set;get;}


    }
}
