// Stand-in for the Behave runtime's tasks, the form BTSuicidalAttackT0 is written in: a leaf that
// hands one action id of the tree's library to the agent, sequence and selector combinators, and a
// loop decorator. Each task runs within the tree's tick; a finished task resets itself.
namespace Behave.Runtime.Tasks
{
    public abstract class Task
    {
        protected readonly Tree tree;

        protected Task(Tree tree) { this.tree = tree; }

        public abstract BehaveResult Tick();
        public abstract void Reset();
    }
}

namespace Behave.Runtime.Tasks.Leaves
{
    // Sets the tree's ActiveID (through TickAgent) so the agent's handler reads which action it is.
    public class ActionTask : Task
    {
        readonly int id;
        bool running;

        public ActionTask(IAgent agent, int id, Tree tree) : base(tree) { this.id = id; }

        public override BehaveResult Tick()
        {
            BehaveResult result = tree.TickAgent(id, !running, tree, string.Empty, 0f);
            tree.LastTickedAction = tree.LastTicked = id;
            running = true;
            if (result != BehaveResult.Running) Reset();
            return result;
        }

        public override void Reset()
        {
            if (!running) return;
            running = false;
            tree.ResetAgent(id, tree, string.Empty, 0f);
        }
    }
}

namespace Behave.Runtime.Tasks.Combinators
{
    public class Sequence { }
    public class Selector { }

    // Ticks its children in order within one tick while they give `next`; the first other result
    // is its own (a Running child is resumed on the next tick), and `next` when all gave it.
    public abstract class CompositeTask : Task
    {
        readonly Task[] children;
        readonly BehaveResult next;
        int index;

        protected CompositeTask(Tree tree, BehaveResult next, Task[] children) : base(tree)
        {
            this.next = next;
            this.children = children;
        }

        public override BehaveResult Tick()
        {
            for (; index < children.Length; index++)
            {
                BehaveResult result = children[index].Tick();
                if (result == BehaveResult.Running) return result;
                if (result != next)
                {
                    Reset();
                    return result;
                }
            }
            Reset();
            return next;
        }

        public override void Reset()
        {
            index = 0;
            foreach (Task child in children) child.Reset();
        }
    }

    // Fails at the first failing child, succeeds when all succeed.
    public class SequenceTask : CompositeTask
    {
        public SequenceTask(IAgent agent, Sequence data, Tree tree, params Task[] children) : base(tree, BehaveResult.Success, children) { }
    }

    // Succeeds at the first succeeding child, fails when all fail.
    public class SelectorTask : CompositeTask
    {
        public SelectorTask(IAgent agent, Selector data, Tree tree, params Task[] children) : base(tree, BehaveResult.Failure, children) { }
    }
}

namespace Behave.Runtime.Tasks.Decorators
{
    // Runs its child again each time it succeeds, count times (-1: forever), one run per tick at
    // most; Running until then. A failing child fails the loop.
    public class LoopTask : Task
    {
        readonly Task child;
        readonly int count;
        int done;

        public LoopTask(IAgent agent, int count, Tree tree, Task child) : base(tree)
        {
            this.count = count;
            this.child = child;
        }

        public override BehaveResult Tick()
        {
            BehaveResult result = child.Tick();
            if (result == BehaveResult.Running) return result;
            if (result == BehaveResult.Failure || ++done == count)
            {
                Reset();
                return result;
            }
            return BehaveResult.Running;
        }

        public override void Reset()
        {
            done = 0;
            child.Reset();
        }
    }
}
