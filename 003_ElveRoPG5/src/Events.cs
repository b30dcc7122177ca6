/*
 * Defines event-argument types that carry the values and items involved in a property or
 * collection change. The property types pair a pending new value with an earlier old value. The
 * cancelable variants inherit a Cancel flag from CancelEventArgs, so a handler can set it. The
 * three collection types share one set of constructors that tie each NotifyCollectionChangedAction
 * to the item collections it needs, and they reject null collections, empty collections and
 * mismatched counts. Each instance is fixed once built, since every property has a private setter
 * assigned only in a constructor.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace ElveRo.PG5
{
    /// <summary>
    /// Carries only the value a property is about to take; the current value is not included.
    /// </summary>
    public class PropertyChangingEventArgs : EventArgs
    {
        public PropertyChangingEventArgs(object newValue)
        {
            this.NewValue = newValue;
        }

        public object NewValue { get; private set; }
    }

    /// <summary>
    /// Same payload as PropertyChangingEventArgs, but it also inherits the Cancel flag from
    /// CancelEventArgs, which starts as false.
    /// </summary>
    public class PropertyChangingCancelEventArgs : CancelEventArgs
    {
        public PropertyChangingCancelEventArgs(object newValue)
        {
            this.NewValue = newValue;
        }

        public object NewValue { get; private set; }
    }

    /// <summary>
    /// Carries only the value the property held before the change; the new value is not included.
    /// </summary>
    public class PropertyChangedEventArgs : EventArgs
    {
        public PropertyChangedEventArgs(object oldValue)
        {
            this.OldValue = oldValue;
        }

        public object OldValue { get; private set; }
    }

    /// <summary>
    /// The parameterless constructor describes a Reset and leaves both NewItems and OldItems null.
    /// </summary>
    public class CollectionChangingEventArgs : EventArgs
    {
        public CollectionChangingEventArgs()
        {
            this.Action = NotifyCollectionChangedAction.Reset;
        }

        /// <summary>
        /// Builds an Add or Remove description from one collection: Add fills NewItems, Remove
        /// fills OldItems, and the other property stays null.
        /// </summary>
        public CollectionChangingEventArgs(NotifyCollectionChangedAction action, System.Collections.ICollection changedItems)
        {
            if (changedItems == null)
                throw new ArgumentNullException();
            // Because && binds tighter than ||, this throws when the action is neither Add nor
            // Remove, or when the collection is empty. For example, Add with two items passes,
            // while Replace with two items or Add with zero items throws.
            if ((action != NotifyCollectionChangedAction.Add) && (action != NotifyCollectionChangedAction.Remove) || changedItems.Count == 0)
                throw new ArgumentException();
            this.Action = action;
            if (action == NotifyCollectionChangedAction.Add)
                this.NewItems = changedItems;
            else
                this.OldItems = changedItems;
        }

        /// <summary>
        /// Replace and Move need both collections with the same non-zero count. For example, three
        /// new and three old items pass, while three new and two old items throw, as does zero and
        /// zero.
        /// </summary>
        public CollectionChangingEventArgs(NotifyCollectionChangedAction action, System.Collections.ICollection newItems, System.Collections.ICollection oldItems)
        {
            if (newItems == null || oldItems == null)
                throw new ArgumentNullException();
            if ((action != NotifyCollectionChangedAction.Replace && action != NotifyCollectionChangedAction.Move) || newItems.Count == 0 || newItems.Count != oldItems.Count)
                throw new ArgumentException();
            this.Action = action;
            this.NewItems = newItems;
            this.OldItems = oldItems;
        }

        /// <summary>
        /// Describes a Move of the given items, so NewItems and OldItems refer to the same
        /// collection object. The collection is stored by reference, so later edits to it show
        /// through both properties.
        /// </summary>
        public CollectionChangingEventArgs(System.Collections.ICollection changedItems)
        {
            if (changedItems == null)
                throw new ArgumentNullException();
            if (changedItems.Count == 0)
                throw new ArgumentException();
            this.Action = NotifyCollectionChangedAction.Move;
            this.NewItems = changedItems;
            this.OldItems = changedItems;
        }

        public NotifyCollectionChangedAction Action { get; private set; }
        public System.Collections.ICollection NewItems { get; private set; }
        public System.Collections.ICollection OldItems { get; private set; }
    }

    /// <summary>
    /// Has the same constructors and checks as CollectionChangingEventArgs, plus the Cancel flag
    /// from CancelEventArgs.
    /// </summary>
    public class CollectionChangingCancelEventArgs : CancelEventArgs
    {
        public CollectionChangingCancelEventArgs()
        {
            this.Action = NotifyCollectionChangedAction.Reset;
        }

        public CollectionChangingCancelEventArgs(NotifyCollectionChangedAction action, System.Collections.ICollection changedItems)
        {
            if (changedItems == null)
                throw new ArgumentNullException();
            // Same precedence as in the other types: only Add or Remove with at least one item
            // gets past this check.
            if ((action != NotifyCollectionChangedAction.Add) && (action != NotifyCollectionChangedAction.Remove) || changedItems.Count == 0)
                throw new ArgumentException();
            this.Action = action;
            if (action == NotifyCollectionChangedAction.Add)
                this.NewItems = changedItems;
            else
                this.OldItems = changedItems;
        }

        public CollectionChangingCancelEventArgs(NotifyCollectionChangedAction action, System.Collections.ICollection newItems, System.Collections.ICollection oldItems)
        {
            if (newItems == null || oldItems == null)
                throw new ArgumentNullException();
            if ((action != NotifyCollectionChangedAction.Replace && action != NotifyCollectionChangedAction.Move) || newItems.Count == 0 || newItems.Count != oldItems.Count)
                throw new ArgumentException();
            this.Action = action;
            this.NewItems = newItems;
            this.OldItems = oldItems;
        }

        public CollectionChangingCancelEventArgs(System.Collections.ICollection changedItems)
        {
            if (changedItems == null)
                throw new ArgumentNullException();
            if (changedItems.Count == 0)
                throw new ArgumentException();
            this.Action = NotifyCollectionChangedAction.Move;
            this.NewItems = changedItems;
            this.OldItems = changedItems;
        }

        public NotifyCollectionChangedAction Action { get; private set; }
        public System.Collections.ICollection NewItems { get; private set; }
        public System.Collections.ICollection OldItems { get; private set; }
    }

    /// <summary>
    /// Has the same constructors and checks as the other two collection types, but no Cancel flag.
    /// </summary>
    public class CollectionChangedEventArgs : EventArgs
    {
        public CollectionChangedEventArgs()
        {
            this.Action = NotifyCollectionChangedAction.Reset;
        }

        public CollectionChangedEventArgs(NotifyCollectionChangedAction action, System.Collections.ICollection changedItems)
        {
            if (changedItems == null)
                throw new ArgumentNullException();
            if ((action != NotifyCollectionChangedAction.Add) && (action != NotifyCollectionChangedAction.Remove) || changedItems.Count == 0)
                throw new ArgumentException();
            this.Action = action;
            if (action == NotifyCollectionChangedAction.Add)
                this.NewItems = changedItems;
            else
                this.OldItems = changedItems;
        }

        public CollectionChangedEventArgs(NotifyCollectionChangedAction action, System.Collections.ICollection newItems, System.Collections.ICollection oldItems)
        {
            if (newItems == null || oldItems == null)
                throw new ArgumentNullException();
            if ((action != NotifyCollectionChangedAction.Replace && action != NotifyCollectionChangedAction.Move) || newItems.Count == 0 || newItems.Count != oldItems.Count)
                throw new ArgumentException();
            this.Action = action;
            this.NewItems = newItems;
            this.OldItems = oldItems;
        }

        /// <summary>
        /// As in its counterparts, this single-collection form always yields a Move action, with
        /// both item properties set to the given collection.
        /// </summary>
        public CollectionChangedEventArgs(System.Collections.ICollection changedItems)
        {
            if (changedItems == null)
                throw new ArgumentNullException();
            if (changedItems.Count == 0)
                throw new ArgumentException();
            this.Action = NotifyCollectionChangedAction.Move;
            this.NewItems = changedItems;
            this.OldItems = changedItems;
        }

        /// <summary>
        /// Action tells which item properties are set: Reset leaves both null, Add sets only
        /// NewItems, Remove sets only OldItems, and Replace or Move set both.
        /// </summary>
        public NotifyCollectionChangedAction Action { get; private set; }
        public System.Collections.ICollection NewItems { get; private set; }
        public System.Collections.ICollection OldItems { get; private set; }
    }
}
