/*
 * Exposes the current time as a DateTime property behind an interface.
 */
using System;

namespace DrabeVex.Application.Interfaces
{
    public interface IDateTime
    {
        DateTime Now { get; }
    }
}
