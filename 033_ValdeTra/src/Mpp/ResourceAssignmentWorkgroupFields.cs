/*
 * Resource-assignment workgroup fields stored as six indexed slots in the MPXRecord base. Each
 * property reads or writes the slot named by its constant. The record constructor copies every
 * field from a Record at the same index through those setters, so dates go through putDate.
 * ToString hands RECORD_NUMBER to the base formatter.
 */
namespace ValdeTra.Mpp
{
    class ResourceAssignmentWorkgroupFields : MPXRecord
    {
        private const int MESSAGE_UNIQUE_ID = 0;
        private const int CONFIRMED = 1;
        private const int RESPONSE_PENDING = 2;
        private const int UPDATE_START = 3;
        private const int UPDATE_FINISH = 4;
        private const int SCHEDULE_ID = 5;
        /// <summary>
        /// Passed to the base as the slot count, so every slot index above must stay below it.
        /// </summary>
        private const int MAX_FIELDS = 6;
        internal const int RECORD_NUMBER = 76;

        internal virtual string MessageUniqueID
        {
            get
            {
                return (string)this.get(MESSAGE_UNIQUE_ID);
            }

            set
            {
                this.put(MESSAGE_UNIQUE_ID, value);
            }
        }

        /// <summary>
        /// Reads through getIntValue, while Confirmed unboxes the slot with a direct cast, which
        /// throws if the slot holds null or a non-int.
        /// </summary>
        internal virtual int ConfirmedValue
        {
            get
            {
                return this.getIntValue(CONFIRMED);
            }

        }

        internal virtual int Confirmed
        {
            get
            {
                return (int)this.get(CONFIRMED);
            }

            set
            {
                this.put(CONFIRMED, value);
            }
        }

        /// <summary>
        /// Write-only alias of the Confirmed setter; it writes the same slot.
        /// </summary>
        internal virtual int setConfirmed
        {

            set
            {
                this.put(CONFIRMED, value);
            }
        }

        /// <summary>
        /// Write-only alias of the ResponsePending setter, writing the same slot.
        /// </summary>
        internal virtual int setResponsePending
        {

            set
            {
                this.put(RESPONSE_PENDING, value);
            }
        }

        internal virtual int ResponsePending
        {
            get
            {
                return (int)this.get(RESPONSE_PENDING);
            }

            set
            {
                this.put(RESPONSE_PENDING, value);
            }
        }

        internal virtual int ResponsePendingValue
        {
            get
            {
                return this.getIntValue(RESPONSE_PENDING);
            }

        }

        /// <summary>
        /// Written through putDate but read back by a plain cast to DateTime.
        /// </summary>
        internal virtual System.DateTime UpdateStart
        {
            get
            {
                return (System.DateTime)this.get(UPDATE_START);
            }

            set
            {
                this.putDate(UPDATE_START, value);
            }
        }

        internal virtual System.DateTime UpdateFinish
        {
            get
            {
                return (System.DateTime)this.get(UPDATE_FINISH);
            }

            set
            {
                this.putDate(UPDATE_FINISH, value);
            }
        }

        internal virtual string ScheduleID
        {
            get
            {
                return (string)this.get(SCHEDULE_ID);
            }

            set
            {
                this.put(SCHEDULE_ID, value);
            }
        }

        /// <summary>
        /// Chains to the record constructor with Record.EMPTY_RECORD, so every field is filled from
        /// that record.
        /// </summary>
        internal ResourceAssignmentWorkgroupFields(MPPFile file) : this(file, Record.EMPTY_RECORD)
        {
        }

        /// <summary>
        /// The base is sized by MAX_FIELDS before any property writes, which the slot writes below
        /// rely on.
        /// </summary>
        internal ResourceAssignmentWorkgroupFields(MPPFile file, Record record) : base(file, MAX_FIELDS)
        {

            this.MessageUniqueID = record.getString(MESSAGE_UNIQUE_ID);
            this.Confirmed = record.getInteger(CONFIRMED);
            this.ResponsePending = record.getInteger(RESPONSE_PENDING);
            this.UpdateStart = record.getDate(UPDATE_START);
            this.UpdateFinish = record.getDate(UPDATE_FINISH);
            this.ScheduleID = record.getString(SCHEDULE_ID);
        }

        /// <summary>
        /// Formatting is delegated to the base, keyed by this record's number.
        /// </summary>
        public override string ToString()
        {
            return toString(RECORD_NUMBER);
        }
    }

}
