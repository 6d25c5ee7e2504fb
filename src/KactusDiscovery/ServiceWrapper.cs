using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a channel of contract T to the application server.
    /// </summary>
    /// <typeparam name="T">Contrato del servicio</typeparam>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        /// <param name="protocolo">HTTP, o cualquier otro valor para TCP</param>
        /// <param name="url">Direccion del servicio</param>
        public ServiceWrapper(string protocolo, string url)
        {
            Binding binding;
            if (protocolo == "HTTP")
                binding = new WSHttpBinding(SecurityMode.None, true);
            else
                binding = new NetTcpBinding(SecurityMode.None);

            ChannelFactory<T> factory = new ChannelFactory<T>(binding, new EndpointAddress(url));
            KnownTypesSerializerBehavior.Apply(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }

    /// <summary>
    /// Mono hands an operation's ServiceKnownType list to its serializer only for async
    /// operations, so object[] inside an object parameter would fail to serialize. Used by the
    /// client here and by the stand-in server's host.
    /// </summary>
    public class KnownTypesSerializerBehavior : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription operation;

        public KnownTypesSerializerBehavior(OperationDescription operation) : base(operation)
        {
            this.operation = operation;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, knownTypes.Union(operation.KnownTypes).ToList());
        }

        public static void Apply(ContractDescription contract)
        {
            foreach (OperationDescription operation in contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesSerializerBehavior(operation));
            }
        }
    }
}
