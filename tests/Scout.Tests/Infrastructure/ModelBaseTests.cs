using System;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Repositories;
using Xunit;

namespace Scout.Tests.Infrastructure
{
    /// <summary>
    /// A model request whose repository call fails still answers its callback, so the screen that
    /// went busy for it is released.
    /// </summary>
    public class ModelBaseTests
    {
        private sealed class FailingModel : ModelBase
        {
            // A ScoutException is reported by the default exception policy without being rethrown.
            public void RequestName(Action<string> callback)
            {
                AsyncMethodExecute<string>(() => { throw new ScoutException("server error"); }, callback);
            }
        }

        [Fact]
        public async Task AFailedCallHandsTheCallbackDefault()
        {
            var answered = new TaskCompletionSource<string>();
            new FailingModel().RequestName(name => answered.TrySetResult(name));

            var first = await Task.WhenAny(answered.Task, Task.Delay(TimeSpan.FromSeconds(10)));
            Assert.Same(answered.Task, first);
            Assert.Null(await answered.Task);
        }
    }
}
