// Stand-in for AndroidX.Fragment (Xamarin.AndroidX.Fragment): Fragment, DialogFragment, FragmentActivity,
// FragmentManager, FragmentTransaction. A commit is applied at once: the fragment lifecycle runs and the
// fragment's view goes into its container.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        FragmentManager childFragmentManager;
        internal bool created;
        internal ViewGroup containerView;

        public Fragment() { }

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public Bundle Arguments { get; set; }
        public View View { get; internal set; }
        public Fragment TargetFragment { get; private set; }
        public int TargetRequestCode { get; private set; }
        public FragmentManager FragmentManager { get; internal set; }
        public FragmentManager ChildFragmentManager => childFragmentManager ??= new FragmentManager(null, this);
        public int Id { get; internal set; }
        public string Tag { get; internal set; }
        public bool IsAdded { get; internal set; }
        public bool IsResumed { get; internal set; }
        public Resources Resources => Activity.Resources;

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public void SetTargetFragment(Fragment fragment, int requestCode)
        {
            TargetFragment = fragment;
            TargetRequestCode = requestCode;
        }

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Activity.RequestPermissionsFromFragment(this, permissions, requestCode);
        }

        /// <summary>
        /// Always false in this stub, whereas the real Fragment passes the question to its host
        /// activity, which can answer true.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        public override string ToString() => GetType().Name + "{" + GetHashCode().ToString("x") + "}";

        // Lifecycle steps, run by the FragmentManager.
        internal virtual void PerformCreate()
        {
            if (created) return;
            OnAttach(Activity);
            // savedInstanceState is always null here, so nothing is saved or restored, unlike the
            // real FragmentManager, which hands saved state to a recreated fragment.
            OnCreate(null);
            created = true;
        }

        internal virtual void PerformCreateView(ViewGroup container)
        {
            var view = OnCreateView(LayoutInflater.From(Activity), container, null);
            View = view;
            if (view == null) return;
            if (container != null)
            {
                container.AddView(view);
                containerView = container;
            }
            OnViewCreated(view, null);
        }

        internal virtual void PerformStartAndResume()
        {
            OnActivityCreated(null);
            OnStart();
            OnResume();
            IsResumed = true;
            childFragmentManager?.RestoreViews();
        }

        internal virtual void PerformDestroyView()
        {
            childFragmentManager?.TearDownViews();
            if (IsResumed)
            {
                IsResumed = false;
                OnPause();
                OnStop();
            }
            if (View != null)
            {
                containerView?.RemoveView(View);
                containerView = null;
                OnDestroyView();
                View = null;
            }
        }

        internal virtual void PerformDestroy()
        {
            if (!created) return;
            OnDestroy();
            OnDetach();
            created = false;
            Activity = null;
        }
    }

    public class DialogFragment : Fragment
    {
        public DialogFragment() { }

        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public int Show(FragmentTransaction transaction, string tag)
        {
            transaction.Add(this, tag);
            return transaction.Commit();
        }

        public void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public virtual void Dismiss()
        {
            if (FragmentManager != null && IsAdded)
                FragmentManager.BeginTransaction().Remove(this).Commit();
            else
                Dialog?.Dismiss();
        }

        internal override void PerformCreateView(ViewGroup container)
        {
            if (!ShowsDialog || container != null) { base.PerformCreateView(container); return; }
            Dialog = OnCreateDialog(null);
            base.PerformCreateView(null);
            if (Dialog != null)
            {
                if (View != null) Dialog.SetContentView(View);
                Dialog.SetCancelable(Cancelable);
            }
        }

        internal override void PerformStartAndResume()
        {
            base.PerformStartAndResume();
            Dialog?.Show();
        }

        internal override void PerformDestroyView()
        {
            var dialog = Dialog;
            base.PerformDestroyView();
            if (dialog != null)
            {
                Dialog = null;
                dialog.Dismiss();
            }
        }
    }

    public class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
        FragmentManager supportFragmentManager;
        readonly Dictionary<int, Fragment> permissionRequesters = new Dictionary<int, Fragment>();

        public FragmentActivity() { }

        public FragmentManager SupportFragmentManager => supportFragmentManager ??= new FragmentManager(this, null);

        // Back first pops the fragment back stack, as ComponentActivity's back dispatcher does.
        public override void OnBackPressed()
        {
            if (supportFragmentManager != null && supportFragmentManager.BackStackEntryCount > 0)
            {
                supportFragmentManager.PopBackStack();
                return;
            }
            base.OnBackPressed();
        }

        // As FragmentActivity does, a fragment's request goes out with its index in the upper 16 bits of the code,
        // so the answer can be routed back to that fragment with its own code.
        internal void RequestPermissionsFromFragment(Fragment fragment, string[] permissions, int requestCode)
        {
            int index = 1;
            while (permissionRequesters.ContainsKey(index)) index++;
            permissionRequesters[index] = fragment;
            RequestPermissions(permissions, (index << 16) + (requestCode & 0xffff));
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            int index = (requestCode >> 16) & 0xffff;
            if (index != 0 && permissionRequesters.TryGetValue(index, out var fragment))
            {
                permissionRequesters.Remove(index);
                fragment.OnRequestPermissionsResult(requestCode & 0xffff, permissions, grantResults);
                return;
            }
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        internal readonly List<Fragment> added = new List<Fragment>();
        internal readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();

        internal FragmentManager(FragmentActivity activity, Fragment host)
        {
            this.activity = activity;
            Host = host;
        }

        internal Fragment Host { get; }
        internal FragmentActivity HostActivity => Host != null ? Host.Activity : activity;

        public IList<Fragment> Fragments => added.ToList();
        public int BackStackEntryCount => backStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        /// <summary>
        /// Runs at once in this stub, while the real PopBackStack only queues the pop for a later
        /// pass of the main thread, as PopBackStackImmediate does not.
        /// </summary>
        public void PopBackStack() => PopBackStackImmediate();

        public bool PopBackStackImmediate()
        {
            if (backStack.Count == 0) return false;
            var record = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            for (int i = record.ops.Count - 1; i >= 0; i--)
            {
                var op = record.ops[i];
                switch (op.Kind)
                {
                    case FragmentTransaction.OpKind.Add:
                    case FragmentTransaction.OpKind.Replace:
                        RemoveFragment(op.Fragment, false);
                        foreach (var old in op.Removed) AddFragment(old, old.Id, old.Tag);
                        break;
                    case FragmentTransaction.OpKind.Remove:
                        AddFragment(op.Fragment, op.Fragment.Id, op.Fragment.Tag);
                        break;
                }
            }
            return true;
        }

        public override string ToString()
        {
            string hostName = Host != null ? Host.ToString()
                : activity != null ? activity.GetType().Name + "{" + activity.GetHashCode().ToString("x") + "}" : "null";
            return "FragmentManager{" + GetHashCode().ToString("x") + " in " + hostName + "}";
        }

        internal int Execute(FragmentTransaction transaction)
        {
            foreach (var op in transaction.ops)
            {
                switch (op.Kind)
                {
                    case FragmentTransaction.OpKind.Add:
                        AddFragment(op.Fragment, op.ContainerViewId, op.Tag);
                        break;
                    case FragmentTransaction.OpKind.Replace:
                        foreach (var old in added.Where(f => f.Id == op.ContainerViewId && f != op.Fragment).ToList())
                        {
                            op.Removed.Add(old);
                            RemoveFragment(old, transaction.addToBackStack);
                        }
                        AddFragment(op.Fragment, op.ContainerViewId, op.Tag);
                        break;
                    case FragmentTransaction.OpKind.Remove:
                        RemoveFragment(op.Fragment, transaction.addToBackStack);
                        break;
                }
            }
            if (!transaction.addToBackStack) return -1;
            backStack.Add(transaction);
            return backStack.Count - 1;
        }

        ViewGroup FindContainer(int containerViewId, Fragment fragment)
        {
            if (containerViewId == 0) return null;
            View found = Host != null ? Host.View?.FindViewById(containerViewId) : activity.FindViewById(containerViewId);
            if (found is ViewGroup group) return group;
            throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + containerViewId.ToString("x")
                + " for fragment " + fragment);
        }

        internal void AddFragment(Fragment fragment, int containerViewId, string tag)
        {
            // A fragment that is already added is skipped silently here, while the real
            // FragmentManager throws IllegalStateException for it.
            if (added.Contains(fragment)) return;
            fragment.FragmentManager = this;
            fragment.Activity = HostActivity;
            fragment.Id = containerViewId;
            if (tag != null) fragment.Tag = tag;
            added.Add(fragment);
            fragment.IsAdded = true;
            fragment.PerformCreate();
            fragment.PerformCreateView(FindContainer(containerViewId, fragment));
            fragment.PerformStartAndResume();
        }

        internal void RemoveFragment(Fragment fragment, bool keepInstance)
        {
            if (!added.Remove(fragment)) return;
            fragment.PerformDestroyView();
            fragment.IsAdded = false;
            if (!keepInstance) fragment.PerformDestroy();
        }

        // Child fragments lose their views with their host's view and get them back with it.
        internal void TearDownViews()
        {
            foreach (var f in added.ToList()) f.PerformDestroyView();
        }

        internal void RestoreViews()
        {
            foreach (var f in added.ToList())
            {
                if (f.View != null) continue;
                f.PerformCreateView(FindContainer(f.Id, f));
                f.PerformStartAndResume();
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        internal enum OpKind { Add, Replace, Remove }

        internal sealed class Op
        {
            public OpKind Kind;
            public int ContainerViewId;
            public Fragment Fragment;
            public string Tag;
            public readonly List<Fragment> Removed = new List<Fragment>();
        }

        readonly FragmentManager manager;
        internal readonly List<Op> ops = new List<Op>();
        internal bool addToBackStack;
        bool committed;

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        FragmentTransaction AddOp(OpKind kind, int containerViewId, Fragment fragment, string tag)
        {
            ops.Add(new Op { Kind = kind, ContainerViewId = containerViewId, Fragment = fragment, Tag = tag });
            return this;
        }

        public FragmentTransaction Add(Fragment fragment, string tag) => AddOp(OpKind.Add, 0, fragment, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => AddOp(OpKind.Replace, containerViewId, fragment, null);
        public FragmentTransaction Remove(Fragment fragment) => AddOp(OpKind.Remove, 0, fragment, null);

        public FragmentTransaction AddToBackStack(string name)
        {
            // The name is ignored in this stub, so entries cannot be found or popped by name as
            // the real FragmentManager allows.
            addToBackStack = true;
            return this;
        }

        public int Commit()
        {
            // The real FragmentTransaction throws Java's IllegalStateException with this message,
            // not InvalidOperationException.
            if (committed) throw new InvalidOperationException("commit already called");
            committed = true;
            return manager.Execute(this);
        }
    }
}
