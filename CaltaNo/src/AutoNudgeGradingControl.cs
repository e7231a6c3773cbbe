/*
 * Keeps a pass counter, starting at 1, for a compound view inflated from the AutoNudgePass layout.
 * Its increment and decrement buttons change CurrentPass, and the setter calls OnPassChange after
 * every assignment. The reset done in the constructor runs before any listener can be attached, so
 * that first change goes unreported.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace CaltaNo;

public class AutoNudgeGradingControl : LinearLayout
{
    /// <summary>
    /// Called with the control and the new pass number after every assignment to CurrentPass, even
    /// when the value is unchanged, as when Reset runs at 1.
    /// </summary>
    public EventHandler<int>? OnPassChange;

    public int CurrentPass
    {
        get => _CurrentPass;
        private set
        {
            _CurrentPass = value;
            if (OnPassChange != null)
                OnPassChange(this, _CurrentPass);
        }
    }

    private readonly Button? btnDecPass;
    private readonly Button? btnIncPass;

    private int _CurrentPass = 1;

    public AutoNudgeGradingControl(Context? context, IAttributeSet? attrs) : base(context, attrs)
    {
        var view = LayoutInflater.From(context).Inflate(Resource.Layout.AutoNudgePass, this, true);

        btnIncPass = view!.FindViewById<Button>(Resource.Id.btnIncPass)!;
        btnIncPass.Click += BtnIncPass_Click;
        btnDecPass = view!.FindViewById<Button>(Resource.Id.btnDecPass)!;
        btnDecPass.Click += BtnDecPass_Click;

        Reset();
    }

    public void Reset()
    {
        CurrentPass = 1;
    }

    private void BtnDecPass_Click(object sender, EventArgs e)
    {
        DecrementPass();
    }

    private void BtnIncPass_Click(object sender, EventArgs e)
    {
        IncrementPass();
    }

    private void IncrementPass()
    {
        CurrentPass++;
    }

    /// <summary>
    /// The counter never drops below 1: a press at 1 assigns nothing and raises no change.
    /// </summary>
    private void DecrementPass()
    {
        if (CurrentPass > 1)
            CurrentPass--;
    }
}
