using System;

using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{

   /// <summary>
   /// Microsoft Project 14 schedule extractor.
   /// </summary>
   internal partial class MPP14File
   {
      /// <summary>
      /// Retrieve the resource availability data for this resource.
      /// </summary>
      /// <param name="data">availability data</param>
      /// <returns>array of resource availability objects</returns>
      private ArrayList ProcessResourceAvailability(byte[] data)
      {
         ArrayList list = new ArrayList();

         if (data == null)
         {
            ResourceAvailability availability = new ResourceAvailability();
            list.Add(availability);
         }
         else
         {
            ResourceAvailability availability = null;
            DateTime from;
            bool units;
            bool first = true;
            bool open = false;
            long val;

            int periods = data[0] + data[1];

            //
            // The number of available units seems to be stored in a double
            // that immediately follows the 16 byte UUID. Because of the way that
            // the data is written, we are off by a factor of 100 when trying to
            // read this block using the MPPUtility.getDouble2 method, so we need
            // to divide what we get by 100 to get the correct value.
            //
            val = (long) (MPPUtility.getDouble2(data, 16) / 100.0);
            if (val > 0)
            {
               from = MPPUtility.getAvailDate(data, 32);
               availability = new ResourceAvailability();
               list.Add(availability);
               availability.Units = val;
               availability.To = from.AddMinutes(-1);
            }

            for (int period = 0; period < periods - 1; period++)
            {
               int offset = (period * 20) + 0x20;
               from = MPPUtility.getAvailDate(data, offset);

               val = (long) (MPPUtility.getDouble2(data, offset + 4) / 100.0);

               units = (val != 0);

               if (units)
               {
                  if (open)
                  {
                     availability.To = from.AddMinutes(-1);
                  }

                  availability = new ResourceAvailability();
                  list.Add(availability);
                  availability.From = from;
                  availability.Units = val;

                  first = false;
                  open = true;
               }
               else
               {
                  if (first)
                  {
                     availability = new ResourceAvailability();
                     list.Add(availability);
                  }

                  availability.To = from.AddMinutes(-1);

                  first = true;
                  open = false;
               }
            }
         }

         return list;
      }

      /// <summary>
      /// This method retrieve the mapping between a resource's ID and its position in the file,
      /// using the resource's unique ID to skip duplicate entries.
      /// These mappings are essential to allow us to associate assignments
      /// with resources, and map MS Project's fixed data in the columns to the
      /// appropriate attributes.
      /// </summary>
      /// <param name="resFixedMeta">resource fixed meta data</param>
      /// <param name="resFixedData">resource fixed data</param>
      /// <param name="file">parent MPP file</param>
      /// <returns>resource ID to data offset map</returns>
      private SortedList createResourceMap(FixedMeta resFixedMeta, FixedData resFixedData, MPPFile file)
      {
         SortedList map = new SortedList(); // ID to offset
         SortedList map2 = new SortedList(); // Unique ID to offset

         int items = resFixedMeta.ItemCount;

         byte[] fieldTypeClass;
         byte[] metaData;
         int uniqueID;
         int id;
         bool exists;
         bool notNull;

         int ocIdOffset;
         int idOffset;

         for (int loop = 0; loop < items; loop++)
         {
            fieldTypeClass = resFixedData.getByteArrayValue(loop);
            metaData = resFixedMeta.getByteArrayValue(loop);

            if (fieldTypeClass == null || metaData == null || fieldTypeClass.Length < 8 || metaData.Length < 4)
            {
               continue;
            }

            // check the table entry is not deleted
            if (MPPUtility.hasFlag(metaData, 0, FLAGS.DELETED) == true)
            {
               continue;
            }

            // check if this entry has a null unique id
            notNull = (MPPUtility.hasFlag(metaData, 0, FLAGS.NULL) == false);

            exists = file.IsFrom2013 && notNull;

             ocIdOffset = exists ? 4 : 0;
             idOffset = exists ? 0 : 4;

            // extract the ID and unique ID
            id = MPPUtility.getInt(fieldTypeClass, ocIdOffset);
            uniqueID = MPPUtility.getInt(fieldTypeClass, idOffset);

            // record the unique ID <-> data offset mapping
            if (notNull)
            {
               if (!map2.ContainsKey(uniqueID))
                  map2.Add(uniqueID, loop);
               else
                  continue;
            }

            // record the ID <-> data offset mapping

            if (id >= 0 && !map.ContainsKey(id))
               map.Add(id, loop);
         }
         return map;
      }


   }
}
