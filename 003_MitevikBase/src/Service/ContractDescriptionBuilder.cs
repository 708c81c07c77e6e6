/*
 * Turns an interface type without a ServiceContract attribute into a WCF ContractDescription by
 * hand. Each operation gets request and reply messages with wrapper and part names in WCF's
 * default style, all under one fixed namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Mitevik.Base.Service
{
    /// <summary>
    /// Builds the service contract of a manager interface, also when the interface carries no
    /// ServiceContract attribute: every method of the interface and its base interfaces becomes a
    /// request-reply operation named after the method.
    /// </summary>
    public static class ContractDescriptionBuilder
    {
        private const string contractNamespace = "http://tempuri.org/";

        public static ContractDescription BuildContract(Type contractType)
        {
            // The attribute is looked for on the type itself only, not inherited. An attributed
            // interface gets WCF's standard contract.
            if (contractType.GetCustomAttributes(typeof(ServiceContractAttribute), false).Length > 0)
                return ContractDescription.GetContract(contractType);

            ContractDescription contract = new ContractDescription(contractType.Name, contractNamespace)
            {
                ContractType = contractType,
                ConfigurationName = contractType.FullName,
                SessionMode = SessionMode.Allowed
            };

            // GetInterfaces returns every interface the type inherits, however deep, so methods of
            // base interfaces become operations too.
            IEnumerable<MethodInfo> methods = new[] { contractType }.Concat(contractType.GetInterfaces()).SelectMany(t => t.GetMethods());
            foreach (MethodInfo method in methods)
            {
                // For an interface IUserManager and a method GetUser, the request action is the
                // namespace followed by IUserManager/GetUser, and the reply action adds Response.
                string action = contractNamespace + contract.Name + "/" + method.Name;
                OperationDescription operation = new OperationDescription(method.Name, contract) { SyncMethod = method };

                MessageDescription request = new MessageDescription(action, MessageDirection.Input);
                request.Body.WrapperName = method.Name;
                request.Body.WrapperNamespace = contractNamespace;
                ParameterInfo[] parameters = method.GetParameters();
                for (int i = 0; i < parameters.Length; i++)
                {
                    // Each part takes its parameter's name and its position as Index, which is how
                    // message parts are matched to the method's arguments.
                    request.Body.Parts.Add(new MessagePartDescription(parameters[i].Name, contractNamespace) { Type = parameters[i].ParameterType, Index = i });
                }
                operation.Messages.Add(request);

                MessageDescription reply = new MessageDescription(action + "Response", MessageDirection.Output);
                reply.Body.WrapperName = method.Name + "Response";
                reply.Body.WrapperNamespace = contractNamespace;
                // A void method gets a reply with no return part; otherwise GetUser's result
                // travels as GetUserResult.
                if (method.ReturnType != typeof(void))
                {
                    reply.Body.ReturnValue = new MessagePartDescription(method.Name + "Result", contractNamespace) { Type = method.ReturnType };
                }
                operation.Messages.Add(reply);

                // Attaches DataContractSerializer formatting to the hand-built operation.
                operation.Behaviors.Add(new DataContractSerializerOperationBehavior(operation));
                contract.Operations.Add(operation);
            }

            return contract;
        }
    }
}
