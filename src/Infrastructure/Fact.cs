/*
 * Supplies a command's enabled state, either from an observable flag or from a test run against a
 * collection. Value is computed anew on each read, and Changed fires on each notification from the
 * source.
 */
using System;
using System.Collections.Specialized;
using Shell.Shared;

namespace PriceChecker.Designer.Infrastructure
{
    /// <summary>
    /// A boolean that tells when it may have changed.
    /// </summary>
    public class Fact
    {
        private readonly Func<bool> _value;

        public Fact(Observable<bool> observable)
        {
            _value = () => observable.Value;
            observable.PropertyChanged += (s, e) => Changed?.Invoke(this, EventArgs.Empty);
        }

        public Fact(INotifyCollectionChanged collection, Func<bool> value)
        {
            _value = value;
            // Every collection change raises Changed, even one that leaves the test's result the
            // same. Listeners simply read Value again.
            collection.CollectionChanged += (s, e) => Changed?.Invoke(this, EventArgs.Empty);
        }

        public bool Value => _value();

        public event EventHandler Changed;
    }
}
