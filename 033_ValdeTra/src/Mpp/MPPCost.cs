using System;
using System.Globalization;


namespace ValdeTra.Mpp
{
    //MODELMPP MPPCost:
    //  fields: 8 bytes int64 + padding 00
    //  value = Value*100 (cents)
    public class MPPCost : MPPField
    {
        private decimal m_cost;
        private MPPFile m_file = null;


        public MPPCost(MPPFile _file, decimal _cost)
        {
            Init(_file, _cost);
        }

        /// <summary>
        /// The stored double is in cents, so 12345 becomes 123.45.
        /// </summary>
        public MPPCost(MPPFile _file, double _mpp9cost)
        {
            Init(_file, MPPUtility.getDecimal2(_mpp9cost / 100));
        }

        /// <summary>
        /// The stored integer is in cents, so 150075 becomes 1500.75m.
        /// </summary>
        public MPPCost(MPPFile _file, Int64 _mpp8cost)
        {
            Init(_file, (decimal)_mpp8cost / 100);
        }

        public MPPCost(MPPFile _file, string _cost)
        {
            m_file = _file;
            // The file's currency symbol is removed first. An empty symbol leaves the text as it is.
            string c = String.IsNullOrEmpty(m_file.CurrencyFormat.CurrencySymbol) ? _cost : _cost.Replace(m_file.CurrencyFormat.CurrencySymbol, "");
            // Convert the string to a double first, 
            m_cost = (decimal)Double.Parse(c, NumberStyles.Currency, m_file.CurrencyFormat);
        }

        private void Init(MPPFile _file, decimal _cost)
        {
            m_file = _file;
            m_cost = _cost;
        }

        public decimal Cost
        {
            get { return m_cost; }
            set { m_cost = value; }
        }

        public MPPFile ParentFile
        {
            get { return m_file; }
        }

        public override string ToString()
        {
            return m_cost.ToString("C", m_file.CurrencyFormat);
        }

        public string ToStringNegative()
        {
            System.Globalization.NumberFormatInfo nf = (System.Globalization.NumberFormatInfo)m_file.CurrencyFormat.Clone();
            // Negative amounts are shown with a leading minus sign, as in -$n. The format is
            // cloned first so that the file's shared CurrencyFormat is not changed.
            nf.CurrencyNegativePattern = 1; //(1)n$
            return m_cost.ToString("C", nf);
        }

        public static MPPCost operator +(MPPCost _mppcost1, MPPCost _mppcost2)
        {
            // Add the costs and return a new MPPCost object
            return new MPPCost(_mppcost1.ParentFile, _mppcost1.Cost + _mppcost2.Cost);
        }

        public static MPPCost operator -(MPPCost _mppcost1, MPPCost _mppcost2)
        {
            // Subtract the costs and return a new MPPCost object
            return new MPPCost(_mppcost1.ParentFile, _mppcost1.Cost - _mppcost2.Cost);
        }


    }
}
