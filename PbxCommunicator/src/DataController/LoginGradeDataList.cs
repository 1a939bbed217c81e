/*
 * A list of login-grade entries with an ordering and lookups by data memory type and grade.
 */
using System;
using System.Collections.Generic;

namespace PbxCommunicator.DataController
{
    public class LoginGradeDataList : List<LoginGradeData>
    {
        /// <summary>
        /// Orders by DataMemory and then by LoginGrade using culture-aware string comparison, so
        /// grade "10" sorts before grade "2".
        /// </summary>
        public void Sort()
        {
            Sort(delegate(LoginGradeData x, LoginGradeData y)
            {
                int result = string.Compare(x.DataMemory, y.DataMemory);

                if (0 == result)
                {
                    result = string.Compare(x.LoginGrade, y.LoginGrade);
                }

                return result;
            }
            );
        }

        /// <summary>
        /// Returns the first entry matching both data memory type and grade, or null when there is
        /// none.
        /// </summary>
        public LoginGradeData Find(string grade, string dmType)
        {
            return Find(
                delegate(LoginGradeData data)
                {
                    return string.Equals(data.DataMemory, dmType) && string.Equals(data.LoginGrade, grade);
                });
        }

        /// <summary>
        /// Tests the data memory type only, whatever the grade.
        /// </summary>
        public Boolean Exists(string dmType)
        {
            return Exists(
                delegate(LoginGradeData data)
                {
                    return string.Equals(data.DataMemory, dmType);
                });
        }

    }
}
