/*
 * Declares a session's date, name and description, without any key.
 */
using System;

namespace Checkup.Core.Entities.Interfaces.Checkups
{
    public interface ICheckupSession
    {
        DateTime Date { get; set; }
        string Name { get; set; }
        string Description { get; set; }
    }
}
