using ValdeTra.Support.Collections;
using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;

namespace ValdeTra.Mpp
{
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// Enterprise task flag 18.
        /// </summary>
        public MPPBool EnterpriseFlag18
        {
            // Plain pass-through with no validation, so null is stored and returned as given; the
            // same holds for every property in this file.
            get { return m_EnterpriseFlag18; }
            set { m_EnterpriseFlag18 = value; }
        }

        /// <summary>
        /// Enterprise task flag 19.
        /// </summary>
        public MPPBool EnterpriseFlag19
        {
            get { return m_EnterpriseFlag19; }
            set { m_EnterpriseFlag19 = value; }
        }

        /// <summary>
        /// Enterprise task flag 20.
        /// </summary>
        public MPPBool EnterpriseFlag20
        {
            get { return m_EnterpriseFlag20; }
            set { m_EnterpriseFlag20 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 1
        /// </summary>
        public MPPNumber EnterpriseNumber1
        {
            // Enterprise numbers run from 1 to 40 with no gap; each getter and setter reads and
            // writes only its own backing field.
            get { return m_EnterpriseNumber1; }
            set { m_EnterpriseNumber1 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 2
        /// </summary>
        public MPPNumber EnterpriseNumber2
        {
            get { return m_EnterpriseNumber2; }
            set { m_EnterpriseNumber2 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 3
        /// </summary>
        public MPPNumber EnterpriseNumber3
        {
            get { return m_EnterpriseNumber3; }
            set { m_EnterpriseNumber3 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 4
        /// </summary>
        public MPPNumber EnterpriseNumber4
        {
            get { return m_EnterpriseNumber4; }
            set { m_EnterpriseNumber4 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 5
        /// </summary>
        public MPPNumber EnterpriseNumber5
        {
            get { return m_EnterpriseNumber5; }
            set { m_EnterpriseNumber5 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 6
        /// </summary>
        public MPPNumber EnterpriseNumber6
        {
            get { return m_EnterpriseNumber6; }
            set { m_EnterpriseNumber6 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 7
        /// </summary>
        public MPPNumber EnterpriseNumber7
        {
            get { return m_EnterpriseNumber7; }
            set { m_EnterpriseNumber7 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 8
        /// </summary>
        public MPPNumber EnterpriseNumber8
        {
            get { return m_EnterpriseNumber8; }
            set { m_EnterpriseNumber8 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 9
        /// </summary>
        public MPPNumber EnterpriseNumber9
        {
            get { return m_EnterpriseNumber9; }
            set { m_EnterpriseNumber9 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 10
        /// </summary>
        public MPPNumber EnterpriseNumber10
        {
            get { return m_EnterpriseNumber10; }
            set { m_EnterpriseNumber10 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 11
        /// </summary>
        public MPPNumber EnterpriseNumber11
        {
            get { return m_EnterpriseNumber11; }
            set { m_EnterpriseNumber11 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 12
        /// </summary>
        public MPPNumber EnterpriseNumber12
        {
            get { return m_EnterpriseNumber12; }
            set { m_EnterpriseNumber12 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 13
        /// </summary>
        public MPPNumber EnterpriseNumber13
        {
            get { return m_EnterpriseNumber13; }
            set { m_EnterpriseNumber13 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 14
        /// </summary>
        public MPPNumber EnterpriseNumber14
        {
            get { return m_EnterpriseNumber14; }
            set { m_EnterpriseNumber14 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 15
        /// </summary>
        public MPPNumber EnterpriseNumber15
        {
            get { return m_EnterpriseNumber15; }
            set { m_EnterpriseNumber15 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 16
        /// </summary>
        public MPPNumber EnterpriseNumber16
        {
            get { return m_EnterpriseNumber16; }
            set { m_EnterpriseNumber16 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 17
        /// </summary>
        public MPPNumber EnterpriseNumber17
        {
            get { return m_EnterpriseNumber17; }
            set { m_EnterpriseNumber17 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 18
        /// </summary>
        public MPPNumber EnterpriseNumber18
        {
            get { return m_EnterpriseNumber18; }
            set { m_EnterpriseNumber18 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 19
        /// </summary>
        public MPPNumber EnterpriseNumber19
        {
            get { return m_EnterpriseNumber19; }
            set { m_EnterpriseNumber19 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 20
        /// </summary>
        public MPPNumber EnterpriseNumber20
        {
            get { return m_EnterpriseNumber20; }
            set { m_EnterpriseNumber20 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 21
        /// </summary>
        public MPPNumber EnterpriseNumber21
        {
            get { return m_EnterpriseNumber21; }
            set { m_EnterpriseNumber21 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 22
        /// </summary>
        public MPPNumber EnterpriseNumber22
        {
            get { return m_EnterpriseNumber22; }
            set { m_EnterpriseNumber22 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 23
        /// </summary>
        public MPPNumber EnterpriseNumber23
        {
            get { return m_EnterpriseNumber23; }
            set { m_EnterpriseNumber23 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 24
        /// </summary>
        public MPPNumber EnterpriseNumber24
        {
            get { return m_EnterpriseNumber24; }
            set { m_EnterpriseNumber24 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 25
        /// </summary>
        public MPPNumber EnterpriseNumber25
        {
            get { return m_EnterpriseNumber25; }
            set { m_EnterpriseNumber25 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 26
        /// </summary>
        public MPPNumber EnterpriseNumber26
        {
            get { return m_EnterpriseNumber26; }
            set { m_EnterpriseNumber26 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 27
        /// </summary>
        public MPPNumber EnterpriseNumber27
        {
            get { return m_EnterpriseNumber27; }
            set { m_EnterpriseNumber27 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 28
        /// </summary>
        public MPPNumber EnterpriseNumber28
        {
            get { return m_EnterpriseNumber28; }
            set { m_EnterpriseNumber28 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 29
        /// </summary>
        public MPPNumber EnterpriseNumber29
        {
            get { return m_EnterpriseNumber29; }
            set { m_EnterpriseNumber29 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 30
        /// </summary>
        public MPPNumber EnterpriseNumber30
        {
            get { return m_EnterpriseNumber30; }
            set { m_EnterpriseNumber30 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 31
        /// </summary>
        public MPPNumber EnterpriseNumber31
        {
            get { return m_EnterpriseNumber31; }
            set { m_EnterpriseNumber31 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 32
        /// </summary>
        public MPPNumber EnterpriseNumber32
        {
            get { return m_EnterpriseNumber32; }
            set { m_EnterpriseNumber32 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 33
        /// </summary>
        public MPPNumber EnterpriseNumber33
        {
            get { return m_EnterpriseNumber33; }
            set { m_EnterpriseNumber33 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 34
        /// </summary>
        public MPPNumber EnterpriseNumber34
        {
            get { return m_EnterpriseNumber34; }
            set { m_EnterpriseNumber34 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 35
        /// </summary>
        public MPPNumber EnterpriseNumber35
        {
            get { return m_EnterpriseNumber35; }
            set { m_EnterpriseNumber35 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 36
        /// </summary>
        public MPPNumber EnterpriseNumber36
        {
            get { return m_EnterpriseNumber36; }
            set { m_EnterpriseNumber36 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 37
        /// </summary>
        public MPPNumber EnterpriseNumber37
        {
            get { return m_EnterpriseNumber37; }
            set { m_EnterpriseNumber37 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 38
        /// </summary>
        public MPPNumber EnterpriseNumber38
        {
            get { return m_EnterpriseNumber38; }
            set { m_EnterpriseNumber38 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 39
        /// </summary>
        public MPPNumber EnterpriseNumber39
        {
            get { return m_EnterpriseNumber39; }
            set { m_EnterpriseNumber39 = value; }
        }

        /// <summary>
        /// Enterprise Task Number 40
        /// </summary>
        public MPPNumber EnterpriseNumber40
        {
            get { return m_EnterpriseNumber40; }
            set { m_EnterpriseNumber40 = value; }
        }

        /// <summary>
        /// Task Outline Code 1
        /// </summary>
        public string EnterpriseTaskOutlineCode1
        {
            // Outline codes are plain strings, unlike the typed MPPNumber and MPPBool fields, so
            // no parsing or range check happens on set.
            get { return m_EnterpriseTaskOutlineCode1; }
            set { m_EnterpriseTaskOutlineCode1 = value; }
        }


        /// <summary>
        /// Task Outline Code 2
        /// </summary>
        public string EnterpriseTaskOutlineCode2
        {
            get { return m_EnterpriseTaskOutlineCode2; }
            set { m_EnterpriseTaskOutlineCode2 = value; }
        }

        /// <summary>
        /// Task Outline Code 3
        /// </summary>
        public string EnterpriseTaskOutlineCode3
        {
            get { return m_EnterpriseTaskOutlineCode3; }
            set { m_EnterpriseTaskOutlineCode3 = value; }
        }

        /// <summary>
        /// Task Outline Code 4
        /// </summary>
        public string EnterpriseTaskOutlineCode4
        {
            get { return m_EnterpriseTaskOutlineCode4; }
            set { m_EnterpriseTaskOutlineCode4 = value; }
        }

        /// <summary>
        /// Task Outline Code 5
        /// </summary>
        public string EnterpriseTaskOutlineCode5
        {
            get { return m_EnterpriseTaskOutlineCode5; }
            set { m_EnterpriseTaskOutlineCode5 = value; }
        }

        /// <summary>
        /// Task Outline Code 6
        /// </summary>
        public string EnterpriseTaskOutlineCode6
        {
            get { return m_EnterpriseTaskOutlineCode6; }
            set { m_EnterpriseTaskOutlineCode6 = value; }
        }

        /// <summary>
        /// Task Outline Code 7
        /// </summary>
        public string EnterpriseTaskOutlineCode7
        {
            get { return m_EnterpriseTaskOutlineCode7; }
            set { m_EnterpriseTaskOutlineCode7 = value; }
        }

        /// <summary>
        /// Task Outline Code 8
        /// </summary>
        public string EnterpriseTaskOutlineCode8
        {
            get { return m_EnterpriseTaskOutlineCode8; }
            set { m_EnterpriseTaskOutlineCode8 = value; }
        }

        /// <summary>
        /// Task Outline Code 9
        /// </summary>
        public string EnterpriseTaskOutlineCode9
        {
            get { return m_EnterpriseTaskOutlineCode9; }
            set { m_EnterpriseTaskOutlineCode9 = value; }
        }

        /// <summary>
        /// Task Outline Code 10
        /// </summary>
        public string EnterpriseTaskOutlineCode10
        {
            get { return m_EnterpriseTaskOutlineCode10; }
            set { m_EnterpriseTaskOutlineCode10 = value; }
        }

        /// <summary>
        /// Task Outline Code 11
        /// </summary>
        public string EnterpriseTaskOutlineCode11
        {
            get { return m_EnterpriseTaskOutlineCode11; }
            set { m_EnterpriseTaskOutlineCode11 = value; }
        }

        /// <summary>
        /// Task Outline Code 12
        /// </summary>
        public string EnterpriseTaskOutlineCode12
        {
            get { return m_EnterpriseTaskOutlineCode12; }
            set { m_EnterpriseTaskOutlineCode12 = value; }
        }

        /// <summary>
        /// Task Outline Code 13
        /// </summary>
        public string EnterpriseTaskOutlineCode13
        {
            get { return m_EnterpriseTaskOutlineCode13; }
            set { m_EnterpriseTaskOutlineCode13 = value; }
        }

        /// <summary>
        /// Task Outline Code 14
        /// </summary>
        public string EnterpriseTaskOutlineCode14
        {
            get { return m_EnterpriseTaskOutlineCode14; }
            set { m_EnterpriseTaskOutlineCode14 = value; }
        }

        /// <summary>
        /// Task Outline Code 15
        /// </summary>
        public string EnterpriseTaskOutlineCode15
        {
            get { return m_EnterpriseTaskOutlineCode15; }
            set { m_EnterpriseTaskOutlineCode15 = value; }
        }

        /// <summary>
        /// Task Outline Code 16
        /// </summary>
        public string EnterpriseTaskOutlineCode16
        {
            get { return m_EnterpriseTaskOutlineCode16; }
            set { m_EnterpriseTaskOutlineCode16 = value; }
        }

        /// <summary>
        /// Task Outline Code 17
        /// </summary>
        public string EnterpriseTaskOutlineCode17
        {
            get { return m_EnterpriseTaskOutlineCode17; }
            set { m_EnterpriseTaskOutlineCode17 = value; }
        }

        /// <summary>
        /// Task Outline Code 18
        /// </summary>
        public string EnterpriseTaskOutlineCode18
        {
            get { return m_EnterpriseTaskOutlineCode18; }
            set { m_EnterpriseTaskOutlineCode18 = value; }
        }

        /// <summary>
        /// Task Outline Code 19
        /// </summary>
        public string EnterpriseTaskOutlineCode19
        {
            get { return m_EnterpriseTaskOutlineCode19; }
            set { m_EnterpriseTaskOutlineCode19 = value; }
        }

        /// <summary>
        /// Task Outline Code 20
        /// </summary>
        public string EnterpriseTaskOutlineCode20
        {
            get { return m_EnterpriseTaskOutlineCode20; }
            set { m_EnterpriseTaskOutlineCode20 = value; }
        }

        /// <summary>
        /// Task Outline Code 21
        /// </summary>
        public string EnterpriseTaskOutlineCode21
        {
            get { return m_EnterpriseTaskOutlineCode21; }
            set { m_EnterpriseTaskOutlineCode21 = value; }
        }

        /// <summary>
        /// Task Outline Code 22
        /// </summary>
        public string EnterpriseTaskOutlineCode22
        {
            get { return m_EnterpriseTaskOutlineCode22; }
            set { m_EnterpriseTaskOutlineCode22 = value; }
        }

        /// <summary>
        /// Task Outline Code 23
        /// </summary>
        public string EnterpriseTaskOutlineCode23
        {
            get { return m_EnterpriseTaskOutlineCode23; }
            set { m_EnterpriseTaskOutlineCode23 = value; }
        }


        /// <summary>
        /// Task Outline Code 24
        /// </summary>
        public string EnterpriseTaskOutlineCode24
        {
            get { return m_EnterpriseTaskOutlineCode24; }
            set { m_EnterpriseTaskOutlineCode24 = value; }
        }

        /// <summary>
        /// Task Outline Code 25
        /// </summary>
        public string EnterpriseTaskOutlineCode25
        {
            get { return m_EnterpriseTaskOutlineCode25; }
            set { m_EnterpriseTaskOutlineCode25 = value; }
        }

        /// <summary>
        /// Task Outline Code 26
        /// </summary>
        public string EnterpriseTaskOutlineCode26
        {
            get { return m_EnterpriseTaskOutlineCode26; }
            set { m_EnterpriseTaskOutlineCode26 = value; }
        }

        /// <summary>
        /// Task Outline Code 27
        /// </summary>
        public string EnterpriseTaskOutlineCode27
        {
            get { return m_EnterpriseTaskOutlineCode27; }
            set { m_EnterpriseTaskOutlineCode27 = value; }
        }

        /// <summary>
        /// Task Outline Code 28
        /// </summary>
        public string EnterpriseTaskOutlineCode28
        {
            get { return m_EnterpriseTaskOutlineCode28; }
            set { m_EnterpriseTaskOutlineCode28 = value; }
        }

        /// <summary>
        /// Task Outline Code 29
        /// </summary>
        public string EnterpriseTaskOutlineCode29
        {
            get { return m_EnterpriseTaskOutlineCode29; }
            set { m_EnterpriseTaskOutlineCode29 = value; }
        }

        /// <summary>
        /// Task Outline Code 30
        /// </summary>
        public string EnterpriseTaskOutlineCode30
        {
            get { return m_EnterpriseTaskOutlineCode30; }
            set { m_EnterpriseTaskOutlineCode30 = value; }
        }

        /// <summary>
        /// Enterprise Text 1
        /// </summary>
        public string EnterpriseText1
        {
            // Enterprise texts also run from 1 to 40 as plain strings; an empty string and null
            // are kept apart, since the value is stored exactly as set.
            get { return m_EnterpriseText1; }
            set { m_EnterpriseText1 = value; }
        }

        /// <summary>
        /// Enterprise Text 2
        /// </summary>
        public string EnterpriseText2
        {
            get { return m_EnterpriseText2; }
            set { m_EnterpriseText2 = value; }
        }

        /// <summary>
        /// Enterprise Text 3
        /// </summary>
        public string EnterpriseText3
        {
            get { return m_EnterpriseText3; }
            set { m_EnterpriseText3 = value; }
        }

        /// <summary>
        /// Enterprise Text 4
        /// </summary>
        public string EnterpriseText4
        {
            get { return m_EnterpriseText4; }
            set { m_EnterpriseText4 = value; }
        }

        /// <summary>
        /// Enterprise Text 5
        /// </summary>
        public string EnterpriseText5
        {
            get { return m_EnterpriseText5; }
            set { m_EnterpriseText5 = value; }
        }

        /// <summary>
        /// Enterprise Text 6
        /// </summary>
        public string EnterpriseText6
        {
            get { return m_EnterpriseText6; }
            set { m_EnterpriseText6 = value; }
        }

        /// <summary>
        /// Enterprise Text 7
        /// </summary>
        public string EnterpriseText7
        {
            get { return m_EnterpriseText7; }
            set { m_EnterpriseText7 = value; }
        }

        /// <summary>
        /// Enterprise Text 8
        /// </summary>
        public string EnterpriseText8
        {
            get { return m_EnterpriseText8; }
            set { m_EnterpriseText8 = value; }
        }

        /// <summary>
        /// Enterprise Text 9
        /// </summary>
        public string EnterpriseText9
        {
            get { return m_EnterpriseText9; }
            set { m_EnterpriseText9 = value; }
        }

        /// <summary>
        /// Enterprise Text 10
        /// </summary>
        public string EnterpriseText10
        {
            get { return m_EnterpriseText10; }
            set { m_EnterpriseText10 = value; }
        }

        /// <summary>
        /// Enterprise Text 11
        /// </summary>
        public string EnterpriseText11
        {
            get { return m_EnterpriseText11; }
            set { m_EnterpriseText11 = value; }
        }

        /// <summary>
        /// Enterprise Text 12
        /// </summary>
        public string EnterpriseText12
        {
            get { return m_EnterpriseText12; }
            set { m_EnterpriseText12 = value; }
        }

        /// <summary>
        /// Enterprise Text 13
        /// </summary>
        public string EnterpriseText13
        {
            get { return m_EnterpriseText13; }
            set { m_EnterpriseText13 = value; }
        }

        /// <summary>
        /// Enterprise Text 14
        /// </summary>
        public string EnterpriseText14
        {
            get { return m_EnterpriseText14; }
            set { m_EnterpriseText14 = value; }
        }

        /// <summary>
        /// Enterprise Text 15
        /// </summary>
        public string EnterpriseText15
        {
            get { return m_EnterpriseText15; }
            set { m_EnterpriseText15 = value; }
        }

        /// <summary>
        /// Enterprise Text 16
        /// </summary>
        public string EnterpriseText16
        {
            get { return m_EnterpriseText16; }
            set { m_EnterpriseText16 = value; }
        }

        /// <summary>
        /// Enterprise Text 17
        /// </summary>
        public string EnterpriseText17
        {
            get { return m_EnterpriseText17; }
            set { m_EnterpriseText17 = value; }
        }

        /// <summary>
        /// Enterprise Text 18
        /// </summary>
        public string EnterpriseText18
        {
            get { return m_EnterpriseText18; }
            set { m_EnterpriseText18 = value; }
        }

        /// <summary>
        /// Enterprise Text 19
        /// </summary>
        public string EnterpriseText19
        {
            get { return m_EnterpriseText19; }
            set { m_EnterpriseText19 = value; }
        }

        /// <summary>
        /// Enterprise Text 20
        /// </summary>
        public string EnterpriseText20
        {
            get { return m_EnterpriseText20; }
            set { m_EnterpriseText20 = value; }
        }

        /// <summary>
        /// Enterprise Text 21
        /// </summary>
        public string EnterpriseText21
        {
            get { return m_EnterpriseText21; }
            set { m_EnterpriseText21 = value; }
        }

        /// <summary>
        /// Enterprise Text 22
        /// </summary>
        public string EnterpriseText22
        {
            get { return m_EnterpriseText22; }
            set { m_EnterpriseText22 = value; }
        }

        /// <summary>
        /// Enterprise Text 23
        /// </summary>
        public string EnterpriseText23
        {
            get { return m_EnterpriseText23; }
            set { m_EnterpriseText23 = value; }
        }

        /// <summary>
        /// Enterprise Text 24
        /// </summary>
        public string EnterpriseText24
        {
            get { return m_EnterpriseText24; }
            set { m_EnterpriseText24 = value; }
        }

        /// <summary>
        /// Enterprise Text 25
        /// </summary>
        public string EnterpriseText25
        {
            get { return m_EnterpriseText25; }
            set { m_EnterpriseText25 = value; }
        }

        /// <summary>
        /// Enterprise Text 26
        /// </summary>
        public string EnterpriseText26
        {
            get { return m_EnterpriseText26; }
            set { m_EnterpriseText26 = value; }
        }

        /// <summary>
        /// Enterprise Text 27
        /// </summary>
        public string EnterpriseText27
        {
            get { return m_EnterpriseText27; }
            set { m_EnterpriseText27 = value; }
        }

        /// <summary>
        /// Enterprise Text 28
        /// </summary>
        public string EnterpriseText28
        {
            get { return m_EnterpriseText28; }
            set { m_EnterpriseText28 = value; }
        }

        /// <summary>
        /// Enterprise Text 29
        /// </summary>
        public string EnterpriseText29
        {
            get { return m_EnterpriseText29; }
            set { m_EnterpriseText29 = value; }
        }

        /// <summary>
        /// Enterprise Text 30
        /// </summary>
        public string EnterpriseText30
        {
            get { return m_EnterpriseText30; }
            set { m_EnterpriseText30 = value; }
        }

        /// <summary>
        /// Enterprise Text 31
        /// </summary>
        public string EnterpriseText31
        {
            get { return m_EnterpriseText31; }
            set { m_EnterpriseText31 = value; }
        }

        /// <summary>
        /// Enterprise Text 32
        /// </summary>
        public string EnterpriseText32
        {
            get { return m_EnterpriseText32; }
            set { m_EnterpriseText32 = value; }
        }

        /// <summary>
        /// Enterprise Text 33
        /// </summary>
        public string EnterpriseText33
        {
            get { return m_EnterpriseText33; }
            set { m_EnterpriseText33 = value; }
        }

        /// <summary>
        /// Enterprise Text 34
        /// </summary>
        public string EnterpriseText34
        {
            get { return m_EnterpriseText34; }
            set { m_EnterpriseText34 = value; }
        }

        /// <summary>
        /// Enterprise Text 35
        /// </summary>
        public string EnterpriseText35
        {
            get { return m_EnterpriseText35; }
            set { m_EnterpriseText35 = value; }
        }

        /// <summary>
        /// Enterprise Text 36
        /// </summary>
        public string EnterpriseText36
        {
            get { return m_EnterpriseText36; }
            set { m_EnterpriseText36 = value; }
        }

        /// <summary>
        /// Enterprise Text 37
        /// </summary>
        public string EnterpriseText37
        {
            get { return m_EnterpriseText37; }
            set { m_EnterpriseText37 = value; }
        }

        /// <summary>
        /// Enterprise Text 38
        /// </summary>
        public string EnterpriseText38
        {
            get { return m_EnterpriseText38; }
            set { m_EnterpriseText38 = value; }
        }

        /// <summary>
        /// Enterprise Text 39
        /// </summary>
        public string EnterpriseText39
        {
            get { return m_EnterpriseText39; }
            set { m_EnterpriseText39 = value; }
        }

        /// <summary>
        /// Enterprise Text 40
        /// </summary>
        public string EnterpriseText40
        {
            get { return m_EnterpriseText40; }
            set { m_EnterpriseText40 = value; }
        }

        /// <summary>
        /// Enterprise Project Cost 1
        /// </summary>
        public MPPCost EnterpriseProjectCost1
        {
            // Costs run from 1 to 10 only, fewer than the other enterprise field groups.
            get { return m_EnterpriseProjectCost1; }
            set { m_EnterpriseProjectCost1 = value; }
        }

        /// <summary>
        /// Enterprise Project Cost 2
        /// </summary>
        public MPPCost EnterpriseProjectCost2
        {
            get { return m_EnterpriseProjectCost2; }
            set { m_EnterpriseProjectCost2 = value; }
        }

        /// <summary>
        /// Enterprise Project Cost 3
        /// </summary>
        public MPPCost EnterpriseProjectCost3
        {
            get { return m_EnterpriseProjectCost3; }
            set { m_EnterpriseProjectCost3 = value; }
        }

        /// <summary>
        /// Enterprise Project Cost 4
        /// </summary>
        public MPPCost EnterpriseProjectCost4
        {
            get { return m_EnterpriseProjectCost4; }
            set { m_EnterpriseProjectCost4 = value; }
        }

        /// <summary>
        /// Enterprise Project Cost 5
        /// </summary>
        public MPPCost EnterpriseProjectCost5
        {
            get { return m_EnterpriseProjectCost5; }
            set { m_EnterpriseProjectCost5 = value; }
        }

        /// <summary>
        /// Enterprise Project Cost 6
        /// </summary>
        public MPPCost EnterpriseProjectCost6
        {
            get { return m_EnterpriseProjectCost6; }
            set { m_EnterpriseProjectCost6 = value; }
        }

        /// <summary>
        /// Enterprise Project Cost 7
        /// </summary>
        public MPPCost EnterpriseProjectCost7
        {
            get { return m_EnterpriseProjectCost7; }
            set { m_EnterpriseProjectCost7 = value; }
        }

        /// <summary>
        /// Enterprise Project Cost 8
        /// </summary>
        public MPPCost EnterpriseProjectCost8
        {
            get { return m_EnterpriseProjectCost8; }
            set { m_EnterpriseProjectCost8 = value; }
        }

        /// <summary>
        /// Enterprise Project Cost 9
        /// </summary>
        public MPPCost EnterpriseProjectCost9
        {
            get { return m_EnterpriseProjectCost9; }
            set { m_EnterpriseProjectCost9 = value; }
        }

        /// <summary>
        /// Enterprise Project Cost 10
        /// </summary>
        public MPPCost EnterpriseProjectCost10
        {
            get { return m_EnterpriseProjectCost10; }
            set { m_EnterpriseProjectCost10 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 1.
        /// </summary>
        public MPPDate EnterpriseProjectDate1
        {
            // Dates run from 1 to 30; the MPPDate instance is stored as given, so any later change
            // made to it shows through this task.
            get { return m_EnterpriseProjectDate1; }
            set { m_EnterpriseProjectDate1 = value; }
        }


        /// <summary>
        /// Enterprise Project Date 2.
        /// </summary>
        public MPPDate EnterpriseProjectDate2
        {
            get { return m_EnterpriseProjectDate2; }
            set { m_EnterpriseProjectDate2 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 3.
        /// </summary>
        public MPPDate EnterpriseProjectDate3
        {
            get { return m_EnterpriseProjectDate3; }
            set { m_EnterpriseProjectDate3 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 4.
        /// </summary>
        public MPPDate EnterpriseProjectDate4
        {
            get { return m_EnterpriseProjectDate4; }
            set { m_EnterpriseProjectDate4 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 5.
        /// </summary>
        public MPPDate EnterpriseProjectDate5
        {
            get { return m_EnterpriseProjectDate5; }
            set { m_EnterpriseProjectDate5 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 6.
        /// </summary>
        public MPPDate EnterpriseProjectDate6
        {
            get { return m_EnterpriseProjectDate6; }
            set { m_EnterpriseProjectDate6 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 7.
        /// </summary>
        public MPPDate EnterpriseProjectDate7
        {
            get { return m_EnterpriseProjectDate7; }
            set { m_EnterpriseProjectDate7 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 8.
        /// </summary>
        public MPPDate EnterpriseProjectDate8
        {
            get { return m_EnterpriseProjectDate8; }
            set { m_EnterpriseProjectDate8 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 9.
        /// </summary>
        public MPPDate EnterpriseProjectDate9
        {
            get { return m_EnterpriseProjectDate9; }
            set { m_EnterpriseProjectDate9 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 10.
        /// </summary>
        public MPPDate EnterpriseProjectDate10
        {
            get { return m_EnterpriseProjectDate10; }
            set { m_EnterpriseProjectDate10 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 11.
        /// </summary>
        public MPPDate EnterpriseProjectDate11
        {
            get { return m_EnterpriseProjectDate11; }
            set { m_EnterpriseProjectDate11 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 12.
        /// </summary>
        public MPPDate EnterpriseProjectDate12
        {
            get { return m_EnterpriseProjectDate12; }
            set { m_EnterpriseProjectDate12 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 13.
        /// </summary>
        public MPPDate EnterpriseProjectDate13
        {
            get { return m_EnterpriseProjectDate13; }
            set { m_EnterpriseProjectDate13 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 14.
        /// </summary>
        public MPPDate EnterpriseProjectDate14
        {
            get { return m_EnterpriseProjectDate14; }
            set { m_EnterpriseProjectDate14 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 15.
        /// </summary>
        public MPPDate EnterpriseProjectDate15
        {
            get { return m_EnterpriseProjectDate15; }
            set { m_EnterpriseProjectDate15 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 16.
        /// </summary>
        public MPPDate EnterpriseProjectDate16
        {
            get { return m_EnterpriseProjectDate16; }
            set { m_EnterpriseProjectDate16 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 17.
        /// </summary>
        public MPPDate EnterpriseProjectDate17
        {
            get { return m_EnterpriseProjectDate17; }
            set { m_EnterpriseProjectDate17 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 18.
        /// </summary>
        public MPPDate EnterpriseProjectDate18
        {
            get { return m_EnterpriseProjectDate18; }
            set { m_EnterpriseProjectDate18 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 19.
        /// </summary>
        public MPPDate EnterpriseProjectDate19
        {
            get { return m_EnterpriseProjectDate19; }
            set { m_EnterpriseProjectDate19 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 20.
        /// </summary>
        public MPPDate EnterpriseProjectDate20
        {
            get { return m_EnterpriseProjectDate20; }
            set { m_EnterpriseProjectDate20 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 21.
        /// </summary>
        public MPPDate EnterpriseProjectDate21
        {
            get { return m_EnterpriseProjectDate21; }
            set { m_EnterpriseProjectDate21 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 22.
        /// </summary>
        public MPPDate EnterpriseProjectDate22
        {
            get { return m_EnterpriseProjectDate22; }
            set { m_EnterpriseProjectDate22 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 23.
        /// </summary>
        public MPPDate EnterpriseProjectDate23
        {
            get { return m_EnterpriseProjectDate23; }
            set { m_EnterpriseProjectDate23 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 24.
        /// </summary>
        public MPPDate EnterpriseProjectDate24
        {
            get { return m_EnterpriseProjectDate24; }
            set { m_EnterpriseProjectDate24 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 25.
        /// </summary>
        public MPPDate EnterpriseProjectDate25
        {
            get { return m_EnterpriseProjectDate25; }
            set { m_EnterpriseProjectDate25 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 26.
        /// </summary>
        public MPPDate EnterpriseProjectDate26
        {
            get { return m_EnterpriseProjectDate26; }
            set { m_EnterpriseProjectDate26 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 27.
        /// </summary>
        public MPPDate EnterpriseProjectDate27
        {
            get { return m_EnterpriseProjectDate27; }
            set { m_EnterpriseProjectDate27 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 28.
        /// </summary>
        public MPPDate EnterpriseProjectDate28
        {
            get { return m_EnterpriseProjectDate28; }
            set { m_EnterpriseProjectDate28 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 29.
        /// </summary>
        public MPPDate EnterpriseProjectDate29
        {
            get { return m_EnterpriseProjectDate29; }
            set { m_EnterpriseProjectDate29 = value; }
        }

        /// <summary>
        /// Enterprise Project Date 30.
        /// </summary>
        public MPPDate EnterpriseProjectDate30
        {
            get { return m_EnterpriseProjectDate30; }
            set { m_EnterpriseProjectDate30 = value; }
        }

        /// <summary>
        /// Enterprise Project Duration 1.
        /// </summary>
        public MPPDuration EnterpriseProjectDuration1
        {
            // Durations run from 1 to 10, sharing the count of the cost group.
            get { return m_EnterpriseProjectDuration1; }
            set { m_EnterpriseProjectDuration1 = value; }
        }

        /// <summary>
        /// Enterprise Project Duration 2.
        /// </summary>
        public MPPDuration EnterpriseProjectDuration2
        {
            get { return m_EnterpriseProjectDuration2; }
            set { m_EnterpriseProjectDuration2 = value; }
        }

        /// <summary>
        /// Enterprise Project Duration 3.
        /// </summary>
        public MPPDuration EnterpriseProjectDuration3
        {
            get { return m_EnterpriseProjectDuration3; }
            set { m_EnterpriseProjectDuration3 = value; }
        }

        /// <summary>
        /// Enterprise Project Duration 4.
        /// </summary>
        public MPPDuration EnterpriseProjectDuration4
        {
            get { return m_EnterpriseProjectDuration4; }
            set { m_EnterpriseProjectDuration4 = value; }
        }

        /// <summary>
        /// Enterprise Project Duration 5.
        /// </summary>
        public MPPDuration EnterpriseProjectDuration5
        {
            get { return m_EnterpriseProjectDuration5; }
            set { m_EnterpriseProjectDuration5 = value; }
        }

        /// <summary>
        /// Enterprise Project Duration 6.
        /// </summary>
        public MPPDuration EnterpriseProjectDuration6
        {
            get { return m_EnterpriseProjectDuration6; }
            set { m_EnterpriseProjectDuration6 = value; }
        }

        /// <summary>
        /// Enterprise Project Duration 7.
        /// </summary>
        public MPPDuration EnterpriseProjectDuration7
        {
            get { return m_EnterpriseProjectDuration7; }
            set { m_EnterpriseProjectDuration7 = value; }
        }

        /// <summary>
        /// Enterprise Project Duration 8.
        /// </summary>
        public MPPDuration EnterpriseProjectDuration8
        {
            get { return m_EnterpriseProjectDuration8; }
            set { m_EnterpriseProjectDuration8 = value; }
        }

        /// <summary>
        /// Enterprise Project Duration 9.
        /// </summary>
        public MPPDuration EnterpriseProjectDuration9
        {
            get { return m_EnterpriseProjectDuration9; }
            set { m_EnterpriseProjectDuration9 = value; }
        }

        /// <summary>
        /// Enterprise Project Duration 10.
        /// </summary>
        public MPPDuration EnterpriseProjectDuration10
        {
            get { return m_EnterpriseProjectDuration10; }
            set { m_EnterpriseProjectDuration10 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 1.
        /// </summary>
        public MPPBool EnterpriseProjectFlag1
        {
            // Project flags run from 1 to 15, apart from the task flags EnterpriseFlag18 to 20
            // that appear above.
            get { return m_EnterpriseProjectFlag1; }
            set { m_EnterpriseProjectFlag1 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 2.
        /// </summary>
        public MPPBool EnterpriseProjectFlag2
        {
            get { return m_EnterpriseProjectFlag2; }
            set { m_EnterpriseProjectFlag2 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 3.
        /// </summary>
        public MPPBool EnterpriseProjectFlag3
        {
            get { return m_EnterpriseProjectFlag3; }
            set { m_EnterpriseProjectFlag3 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 4.
        /// </summary>
        public MPPBool EnterpriseProjectFlag4
        {
            get { return m_EnterpriseProjectFlag4; }
            set { m_EnterpriseProjectFlag4 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 5.
        /// </summary>
        public MPPBool EnterpriseProjectFlag5
        {
            get { return m_EnterpriseProjectFlag5; }
            set { m_EnterpriseProjectFlag5 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 6.
        /// </summary>
        public MPPBool EnterpriseProjectFlag6
        {
            get { return m_EnterpriseProjectFlag6; }
            set { m_EnterpriseProjectFlag6 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 7.
        /// </summary>
        public MPPBool EnterpriseProjectFlag7
        {
            get { return m_EnterpriseProjectFlag7; }
            set { m_EnterpriseProjectFlag7 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 8.
        /// </summary>
        public MPPBool EnterpriseProjectFlag8
        {
            get { return m_EnterpriseProjectFlag8; }
            set { m_EnterpriseProjectFlag8 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 9.
        /// </summary>
        public MPPBool EnterpriseProjectFlag9
        {
            get { return m_EnterpriseProjectFlag9; }
            set { m_EnterpriseProjectFlag9 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 10.
        /// </summary>
        public MPPBool EnterpriseProjectFlag10
        {
            get { return m_EnterpriseProjectFlag10; }
            set { m_EnterpriseProjectFlag10 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 11.
        /// </summary>
        public MPPBool EnterpriseProjectFlag11
        {
            get { return m_EnterpriseProjectFlag11; }
            set { m_EnterpriseProjectFlag11 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 12.
        /// </summary>
        public MPPBool EnterpriseProjectFlag12
        {
            get { return m_EnterpriseProjectFlag12; }
            set { m_EnterpriseProjectFlag12 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 13.
        /// </summary>
        public MPPBool EnterpriseProjectFlag13
        {
            get { return m_EnterpriseProjectFlag13; }
            set { m_EnterpriseProjectFlag13 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 14.
        /// </summary>
        public MPPBool EnterpriseProjectFlag14
        {
            get { return m_EnterpriseProjectFlag14; }
            set { m_EnterpriseProjectFlag14 = value; }
        }

        /// <summary>
        /// Enterprise Project Flag 15.
        /// </summary>
        public MPPBool EnterpriseProjectFlag15
        {
            get { return m_EnterpriseProjectFlag15; }
            set { m_EnterpriseProjectFlag15 = value; }
        }
    }
}
