/*
 * Base dialog for extra settings with an OK/Cancel strip docked at the bottom. Derived forms
 * override button_ok_Click to apply their changes, and use SaveObject and RestoreObject to persist
 * settings objects through ObjectSaver, optionally under a given file name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DataEngine
{
    public class ExtraSettingsForm : Form
    {
        private IContainer components;
        private Panel panel_bottom;
        private Button button_cancel;
        private Button button_ok;

        public ExtraSettingsForm()
        {
            InitializeComponent();
        }

        protected virtual void button_ok_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A failure is not rethrown; the user sees a message box with the exception text instead.
        /// </summary>
        public void SaveObject( object obj,  string fname = null)
        {
            ObjectSaver saver = new ObjectSaver();
            if (fname != null)
            {
                saver.DefaultFileName = fname;
            }
            try
            {
                saver.Save(obj);
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringLookup.gh(-2144079705) + ex.Message);
            }
        }
        /// <summary>
        /// Any exception from Restore is swallowed, and a new T with default values is returned in
        /// its place.
        /// </summary>
        public T RestoreObject<T>(string fname = null) where T : class, new()
        {
            T result;
            ObjectSaver saver = new ObjectSaver();
            if (fname != null)
            {
                saver.DefaultFileName = fname;
            }
            try
            {
                result = saver.Restore<T>();
            }
            catch (Exception)
            {
                result = Activator.CreateInstance<T>();
            }
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both buttons carry a DialogResult, so either one closes a modal dialog, and OK also runs
        /// button_ok_Click. AcceptButton and CancelButton map Enter and Escape to them.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExtraSettingsForm));
            panel_bottom = new Panel();
            button_ok = new Button();
            button_cancel = new Button();
            panel_bottom.SuspendLayout();
            this.SuspendLayout();
            panel_bottom.BackColor = Color.LightGray;
            panel_bottom.Controls.Add(button_cancel);
            panel_bottom.Controls.Add(button_ok);
            panel_bottom.Dock = DockStyle.Bottom;
            panel_bottom.Location = new Point(0, 172);
            panel_bottom.Name = StringLookup.gh(-2144079650);
            panel_bottom.Size = new Size(396, 43);
            panel_bottom.TabIndex = 0;
            button_ok.DialogResult = DialogResult.OK;
            button_ok.Location = new Point(50, 10);
            button_ok.Name = StringLookup.gh(-2144079679);
            button_ok.Size = new Size(75, 23);
            button_ok.TabIndex = 0;
            button_ok.Text = StringLookup.gh(-2144079631);
            button_ok.UseVisualStyleBackColor = true;
            button_ok.Click += new EventHandler(button_ok_Click);
            button_cancel.DialogResult = DialogResult.Cancel;
            button_cancel.Location = new Point(159, 10);
            button_cancel.Name = StringLookup.gh(-2144079624);
            button_cancel.Size = new Size(75, 23);
            button_cancel.TabIndex = 1;
            button_cancel.Text = StringLookup.gh(-2144079084);
            button_cancel.UseVisualStyleBackColor = true;
            AcceptButton = button_ok;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = button_cancel;
            ClientSize = new Size(396, 215);
            Controls.Add(panel_bottom);
            Icon = (Icon)resources.GetObject(StringLookup.gh(-2144076625));
            Name = StringLookup.gh(-2144079097);
            StartPosition = FormStartPosition.CenterParent;
            Text = StringLookup.gh(-2144079097);
            panel_bottom.ResumeLayout(false);
            ResumeLayout(false);
        }

    }
}
