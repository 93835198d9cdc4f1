using System;

namespace EvteNex.ClientInterface.Client.Content.Update
{
    /// <summary>
    /// This interface is implemented by the session to support creation of updates.
    /// It is not designed to be directly implemented by a user but it is safe to co-opt
    /// this interface for the purposes of testing by providing a mock instance.
    /// </summary>
    [Obsolete("This is only useful with TopicType.RECORD or TopicType.SINGLE_VALUE topics which are removed. This will be removed in a future release.")]
    public interface IUpdateFactories
    {
        /// <typeparam name="TF"> The canonical type of the update factory requested.</typeparam>
        /// <param name="factoryType"> A <see cref="System.Type"/> representing the factory of interest.
        /// There is not really any way to pass this without it being bloody but as C# does not
        /// provide reified generics, we require this extra bit of type information. If you have
        /// type of the fctory desired in scope, call, `typeof(FactoryInterface)`.</param>
        /// <returns>A factory of the type requested.</returns>
        /// <exception cref="InvalidOperationException"> If the factory is not supported.</exception>
        TF GetFactory<TF>(Type factoryType) where TF : IUpdateFactory;
    }
}
