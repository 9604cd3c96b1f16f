namespace ValdeTra.Mpp
{
    /// <summary>
    /// A six-slot record. The constants are slot indexes, and RECORD_NUMBER is the record type used
    /// by ToString.
    /// </summary>
    class ResourceAssignmentWorkgroupFields : MPXRecord
    {
        private const int MESSAGE_UNIQUE_ID = 0;
        private const int CONFIRMED = 1;
        private const int RESPONSE_PENDING = 2;
        private const int UPDATE_START = 3;
        private const int UPDATE_FINISH = 4;
        private const int SCHEDULE_ID = 5;
        private const int MAX_FIELDS = 6;
        internal const int RECORD_NUMBER = 76;

        internal virtual string MessageUniqueID
        {
            get
            {
                // The literal slot numbers match the constants: 0 message ID, 1 confirmed, 2
                // response pending, 3 and 4 update dates, 5 schedule ID.
                return (string)this.get(0);
            }

            set
            {
                this.put(0, (object)value);
            }
        }

        internal virtual int ConfirmedValue
        {
            get
            {
                // This reads through getIntValue. The Confirmed getter's cast throws when the slot
                // holds null.
                return this.getIntValue(CONFIRMED);
            }

        }

        internal virtual int Confirmed
        {
            get
            {
                return (int)this.get(1);
            }

            set
            {
                this.put(1, value);
            }
        }

        /// <summary>
        /// Write-only alias that stores into the same slot as Confirmed.
        /// </summary>
        internal virtual int setConfirmed
        {

            set
            {
                this.put(1, value);
            }
        }

        /// <summary>
        /// Write-only alias that stores into the same slot as ResponsePending.
        /// </summary>
        internal virtual int setResponsePending
        {

            set
            {
                this.put(2, value);
            }
        }

        internal virtual int ResponsePending
        {
            get
            {
                return (int)this.get(2);
            }

            set
            {
                this.put(2, value);
            }
        }

        internal virtual int ResponsePendingValue
        {
            get
            {
                return this.getIntValue(RESPONSE_PENDING);
            }

        }

        internal virtual System.DateTime UpdateStart
        {
            get
            {
                return (System.DateTime)this.get(3);
            }

            set
            {
                // Dates are stored through putDate rather than put.
                this.putDate(3, value);
            }
        }

        internal virtual System.DateTime UpdateFinish
        {
            get
            {
                return (System.DateTime)this.get(4);
            }

            set
            {
                this.putDate(4, value);
            }
        }

        internal virtual string ScheduleID
        {
            get
            {
                return (string)this.get(5);
            }

            set
            {
                this.put(5, (object)value);
            }
        }

        internal ResourceAssignmentWorkgroupFields(MPPFile file) : this(file, Record.EMPTY_RECORD)
        {
        }

        internal ResourceAssignmentWorkgroupFields(MPPFile file, Record record) : base(file, MAX_FIELDS)
        {

            // Each field is copied from the record slot with the same index.
            this.MessageUniqueID = record.getString((int)MESSAGE_UNIQUE_ID);
            this.Confirmed = record.getInteger((int)CONFIRMED);
            this.ResponsePending = record.getInteger((int)RESPONSE_PENDING);
            this.UpdateStart = record.getDate((int)UPDATE_START);
            this.UpdateFinish = record.getDate((int)UPDATE_FINISH);
            this.ScheduleID = record.getString((int)SCHEDULE_ID);
        }

        public override string ToString()
        {
            return toString(RECORD_NUMBER);
        }
    }

}
