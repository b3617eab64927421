using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace BrireZo.Mobile.Domain
{
    /// <summary>
    /// Wraps an entity together with the validation results the server returned for it.
    /// </summary>
    public class ODataResult<T>
    {
        public T Entity { get; set; }

        public IEnumerable<ValidationResultInfo> ValidationResult { get; set; }
    }

    public static class ODataResultHelper
    {
        /// <summary>
        /// Maps the first member name of each result to its message. Results with no member names
        /// or no message are skipped. Of two messages for the same member name, the first is kept.
        /// </summary>
        public static Dictionary<string, string> FlattenErrors(this IEnumerable<ValidationResultInfo> validationResults)
        {
            var result = new Dictionary<string, string>();

            foreach (var validationResult in
                validationResults.Where(
                    x => x.SourceMemberNames.Any() && !string.IsNullOrEmpty(x.Message)))
            {
                result.TryAdd(validationResult.SourceMemberNames.First(), validationResult.Message);
            }
            return result;
        }
    }

    public class ValidationResultInfo
    {
        public ValidationResultInfo()
        {
        }

        /// <summary>
        /// Properties may be empty, and FlattenErrors then skips this result.
        /// </summary>
        public ValidationResultInfo(string message, params string[] properties)
        {
            Message = message;
            SourceMemberNames = properties;
        }

        [JsonProperty]
        public string Message { get; private set; }

        [JsonProperty]
        public IEnumerable<string> SourceMemberNames { get; private set; }
    }
}
