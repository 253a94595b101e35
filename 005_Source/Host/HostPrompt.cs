using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Daldevel.RemoteDesktopManager.Host
{
    /// <summary>
    /// A host service (prompts, actions, views): each call is printed on the console and answered by the given
    /// answer, by default the default value of what the call returns (no, cancel, nothing).
    /// </summary>
    public class HostPrompt : RealProxy
    {
        private readonly Func<MethodInfo, object[], object> answer;

        private HostPrompt(Type serviceType, Func<MethodInfo, object[], object> answer) : base(serviceType)
        {
            this.answer = answer ?? DefaultAnswer;
        }

        public static object Create(Type serviceType, Func<MethodInfo, object[], object> answer)
        {
            return new HostPrompt(serviceType, answer).GetTransparentProxy();
        }

        public static object DefaultAnswer(MethodInfo method, object[] args)
        {
            var type = method.ReturnType;
            return type != typeof(void) && type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            var args = call.Args;
            Console.WriteLine("[{0}] {1}({2})", method.DeclaringType.Name, method.Name, string.Join(", ", args.Select(a => Convert.ToString(a))));
            var result = answer(method, args);
            var parameters = method.GetParameters();
            for (var i = 0; i < parameters.Length; i++)
            {
                var type = parameters[i].ParameterType;
                if (parameters[i].IsOut && args[i] == null && type.GetElementType().IsValueType)
                {
                    args[i] = Activator.CreateInstance(type.GetElementType());
                }
            }

            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }
    }
}
