// Part of the SQL Server stand-in (see README): one stored procedure call, kept as a row.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerStub
{
    public class ProcedureCall
    {
        public ProcedureCall(string procedure)
        {
            Procedure = procedure;
            Parameters = new List<KeyValuePair<string, object>>();
        }

        public string Procedure { get; private set; }

        /// <summary>
        /// Each parameter's name (with the "@") and value, in the order sent; NULL is DBNull.Value.
        /// </summary>
        public List<KeyValuePair<string, object>> Parameters { get; private set; }

        public object this[string name]
        {
            get { return Parameters.Single(parameter => parameter.Key == name).Value; }
        }

        public override string ToString()
        {
            return Procedure + " " + String.Join(", ", Parameters.Select(parameter =>
                parameter.Key + " = " + (parameter.Value is DBNull ? "NULL" : parameter.Value)));
        }
    }
}
