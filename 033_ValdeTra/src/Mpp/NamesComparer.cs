/*
 * Orders names alphabetically without regard to case, but a longer digit run sorts after a shorter
 * one, and equal-length runs go by their first differing digit, so Task 9 comes before Task 10.
 * Compare scans both strings once, keeping a sign in status and a flag while inside a digit run.
 * After the loop it settles any run cut off by the end of the shorter string. IdComparer orders
 * resources by ascending ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
	public class NamesComparer : IComparer<object>
    {
        public int Compare(object x, object y)
		{
            // A non-string argument throws InvalidCastException here; a null passes the cast but
            // fails at Length.
            string a = (string)x;
            string b = (string)y;

            bool realVersion = false;
            int status = 0;

            int minLength = Math.Min(a.Length, b.Length);
            bool digitChecking = false;

            for (int i = 0; i < minLength; i++)
            {
                if (digitChecking)
                {
                    // Outside the version case, the side still showing a digit here has the longer
                    // run and wins, e.g. a19x beats a2xx; if neither has one, the sign from the
                    // first differing digit stands.
                    if (!Char.IsDigit(a[i]) || !Char.IsDigit(b[i]))
                    {
                        if (!realVersion)
                        {
                            if (Char.IsDigit(a[i])) status = 1;
                            if (Char.IsDigit(b[i])) status = -1;
                        }
                        else
                        { 
                            // if you already have 1.1 (1 = 1) you should always give precendance to a real version
                            if (status == 0)
                            {
                                if (Char.IsDigit(a[i])) status = -1;
                                if (Char.IsDigit(b[i])) status = 1;
                            }
                        }
                        digitChecking = false;
                        break;
                    }
                }
                else
                {
                    // Outside a run, the first case-insensitive mismatch sets the sign; if both
                    // characters there are digits the scan goes on so a longer run can overturn
                    // it, otherwise it stops.
                    if (!(Char.ToLower(a[i]) == Char.ToLower(b[i])))
                    {
                        status = Char.ToLower(a[i]) < Char.ToLower(b[i]) ? -1 : 1;
                        if (Char.IsDigit(a[i]) && Char.IsDigit(b[i]))
                        {
                            digitChecking = true;

                            // versionCheck
                            if (i > 1 && 
                                a[i - 1] == '.' && 
                                b[i - 1] == '.' && 
                                Char.IsDigit(a[i - 2]) && 
                                Char.IsDigit(b[i - 2])
                               ) realVersion = true;
                        }
                        else break;                     
                    }
                }
            }

            // Task 9 against Task 10: 9 against 1 gives 1, the loop stops at length 6, and the
            // extra digit 0 in b turns the result into -1.
            if (digitChecking)
            {
                if (a.Length > minLength)
                {
                    if (Char.IsDigit(a[minLength]))
                        status = 1;
                }
                if (b.Length > minLength)
                {
                    if (Char.IsDigit(b[minLength]))
                        status = -1;
                }
            }

            // naive behavior was to compare the version numbers as integer, to take the one with the bigger length
            // this will ensure to list 1.1.1 before 1.2.10
            if (status == 0)
            {
                // Equal up to the shorter length, as with abc against ABCD, so the longer name
                // sorts after.
                if (a.Length > minLength) status = 1;
                if (b.Length > minLength) status = -1;
            }

            return status;
        }
    }

    public class IdComparer : IComparer<object>
    {
        int IComparer<object>.Compare(object a, object b)
        {
			Resource t1=(Resource)a;
			Resource t2=(Resource)b;
            if (t1.ID > t2.ID)
                return 1;
            else if (t1.ID < t2.ID)
                return -1;
            else
                return 0;
        }
    }
}
