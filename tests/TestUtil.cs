using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The forms share one X connection, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DebtManager.Tests
{
    /// <summary>
    /// Reaches the forms' private handlers and controls, and answers the modal boxes they open.
    /// </summary>
    public static class TestUtil
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static object Call(object target, string method, params object[] args)
        {
            Type[] types = args.Select(a => a == null ? typeof(object) : a.GetType()).ToArray();
            MethodInfo m = target.GetType().GetMethods(Any).First(x => x.Name == method && Fits(x.GetParameters(), types));
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static bool Fits(ParameterInfo[] p, Type[] types)
        {
            return p.Length == types.Length && p.Zip(types, (a, t) => t == typeof(object) || a.ParameterType.IsAssignableFrom(t)).All(x => x);
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, Any).GetValue(target);
        }

        /// <summary>
        /// While the result is alive, each modal form that opens is handed to act (null: closed), and
        /// its caption is kept in Captions.
        /// </summary>
        public static ModalWatch Modals(Action<Form> act)
        {
            return new ModalWatch(act);
        }

        public sealed class ModalWatch : IDisposable
        {
            private readonly Timer _timer = new Timer();
            private readonly HashSet<Form> _seen = new HashSet<Form>();
            public readonly List<string> Captions = new List<string>();

            public ModalWatch(Action<Form> act)
            {
                _timer.Interval = 100;
                _timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (!f.Modal || !f.Visible || !_seen.Add(f))
                            continue;
                        Captions.Add(f.Text);
                        if (act != null)
                            act(f);
                        else
                            f.Close();
                    }
                };
                _timer.Start();
            }

            public void Dispose()
            {
                _timer.Dispose();
            }
        }
    }
}
