/*
 * Implements IDateTime with the machine's local clock through DateTime.Now.
 */
using DrabeVex.Application.Interfaces;
using System;

namespace DrabeVex.Infrastructure.Services
{
    public class DateTimeService : IDateTime
    {
        public DateTime Now => DateTime.Now;
    }
}
