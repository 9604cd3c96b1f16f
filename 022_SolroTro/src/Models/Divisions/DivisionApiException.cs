/*
 * Exception that keeps the division error list in Errors; its message joins the errors' names with
 * ", ", giving "X, Y" for two.
 */
using System;
using System.Collections.Generic;
using SolroTro.Models;

namespace SolroTro.src.Models.Divisions
{
    public class DivisionApiException : Exception
    {
        public readonly List<BaseDivisionResponse.ErrorTypes> Errors;

        public DivisionApiException(List<BaseDivisionResponse.ErrorTypes> errors)
            : base(string.Join(", ", errors))
        {
            Errors = errors;
        }
    }
}
