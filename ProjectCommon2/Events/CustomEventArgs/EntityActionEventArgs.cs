/*
 * Event data that lets a handler cancel an action and see the entity it affects.
 */
using System;
using ProjectCommon2.Interfaces;

namespace ProjectCommon2.Events.CustomEventArgs
{
    public class EntityActionEventArgs : EventArgs
    {
        public bool Cancel { get; set; }

        public object EntityToBeModified { get; set; }
    }
}
