/*
 * Base result contract extended by the result interfaces here: a cancel flag, error text, a
 * dictionary and the raw text.
 */
namespace Facebook.Unity
{
    using System.Collections.Generic;

    public interface IResult
    {
        bool Cancelled { get; }

        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }
    }
}
