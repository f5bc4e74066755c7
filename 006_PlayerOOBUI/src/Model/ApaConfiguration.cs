/*
 * Passes a metadata dictionary straight to the inherited GenericGetter.Set and exposes this
 * through IApaConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PlayerOOB.UI.Utils;
using PlayerOOB.UI.Model.ModelInterface;

namespace PlayerOOB.UI.Model
{
    public class ApaConfiguration : GenericGetter, IApaConfiguration
    {
        public void SetMetadata(IDictionary<string, Object> metadata)
        {
            this.Set(metadata);
        }
    }
}
