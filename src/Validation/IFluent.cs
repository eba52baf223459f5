using System;

namespace Samurai.Wakizashi.Validation
{
    /// <summary>
    /// Marks a part of the fluent validation interface.
    /// </summary>
    public interface IFluent
    {
        /// <summary>
        /// Gets the runtime type of the object.
        /// </summary>
        Type GetType();
    }
}
