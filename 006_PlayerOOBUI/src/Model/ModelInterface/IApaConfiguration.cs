/*
 * Lets a component receive APA metadata as a string-keyed dictionary.
 */
using System.Collections.Generic;

namespace PlayerOOB.UI.Model.ModelInterface
{
    public interface IApaConfiguration
    {
        void SetMetadata(IDictionary<string, object> metadata);
    }
}
