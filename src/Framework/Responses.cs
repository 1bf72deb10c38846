/*
 * Defines the JSON envelope that every service answer uses: a status code, an optional message,
 * and Data holding a list or a page.
 */
using System.Collections.Generic;
using GALREVAN.Framework.Models.Enums;

namespace GALREVAN.Framework.Models.Enums
{
    public enum Code
    {
        /// <summary>
        /// The values equal the matching HTTP status numbers.
        /// </summary>
        Success = 200,
        Unauthorized = 401,
        ServerError = 500
    }
}

namespace GALREVAN.Framework.ApiUtils.Responses
{
    public class Response
    {
        public Code Code { get; set; } = Code.Success;
        public string Message { get; set; }
    }

    public class ResponseObject<T> : Response
    {
        public T Data { get; set; }
    }

    public class ResponseList<T> : ResponseObject<List<T>>
    {
    }

    public class ResponsePagination<T> : ResponseObject<Pagination<T>>
    {
    }

    public class Pagination<T>
    {
        public List<T> Content { get; set; }
        /// <summary>
        /// Counts all matches, not just the rows on this page.
        /// </summary>
        public int TotalRecords { get; set; }
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
    }
}
