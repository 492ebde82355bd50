/*
 * Shows a set of report descriptors as a year, month and day tree, with the descriptors as leaves,
 * and lets the user prune year-old ones before handing the result back. On load, CreateCalendar
 * builds every day from the earliest year up to today, AttachDayReports hangs each descriptor under its
 * day, and RemoveEmptyNodes prunes the branches left empty. TestForUnlocked then sets each node's
 * image through Update, and removals, by button or by dropping on the bin picture, are checked
 * against that image and the one-year age rule. The caller receives outcomes through the Act
 * callback and reads Selected or CollectResultData.
 */
using Abacus.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DataEngine
{
    public class ClearancesForm : Form
    {
        /// <summary>
        /// Descriptors supplied by the caller; the calendar range and the day leaves are built from
        /// them.
        /// </summary>
        List<Descriptor> FRoots;
        /// <summary>
        /// Built over tv.Nodes in the constructor and reused for every refresh after load.
        /// </summary>
        TreeTriStateProcessor TriState;
        Descriptor descriptor;
        Action<ClearancesForm, ClearanceManagerAction> Act;
        /// <summary>
        /// Highest ID among the supplied descriptors, or 0 when the list is empty.
        /// </summary>
        int LastID;
        ILog Log;
        /// <summary>
        /// Node picked up by the last drag; it is null when the drag started on a node whose image
        /// index is not 1.
        /// </summary>
        TreeNode FDraggedNode;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TreeView tv;
        private System.Windows.Forms.PictureBox pbDel;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Button bPaste;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel txtReportsFound;
        private System.Windows.Forms.ToolStripStatusLabel l2;
        private System.Windows.Forms.Button bSave;
        private System.Windows.Forms.ToolStripStatusLabel txtNodesFound;
        private System.Windows.Forms.ToolStripStatusLabel l1;

        /// <summary>
        /// Field assignments come before InitializeComponent, so the catch block can still log a
        /// failure that happens while the controls are built.
        /// </summary>
        public ClearancesForm(ILog ilog, List<Descriptor> descriptors = null, Action<ClearancesForm, ClearanceManagerAction> act = null) {

            try {
                Log = ilog;
                FRoots = descriptors;
                Act = act;
                InitializeComponent();
                TriState = new TreeTriStateProcessor(tv.Nodes);

                if (descriptors != null) {
                    // Sorting by ID and taking the last element gives the maximum ID; an empty
                    // list yields null and therefore 0.
                    var d = descriptors.OrderBy(a => a.ID).LastOrDefault();
                    LastID =  d == null ? 0 : d.ID;
                }
            } catch (Exception e) {
                Log.AddMessage(Abacus.Common.MessClass.Error, LanguageString.Exception + e.Message + LanguageString.StackTrace + e.StackTrace);
            }
        }

        public Descriptor Selected { get => descriptor;
            // Also shows the chosen report in the status bar, preferring the descriptor's Tag text
            // over its ToString; a null value clears the label.
            set
            {
                descriptor = value;
                string s = null;
                if (descriptor is object)
                {
                    if (descriptor.Tag is object)
                    {
                        s = descriptor.Tag.ToString();
                    }

                    else
                        s = descriptor?.ToString();
                }

                l1.Text = s;
            }
        }

        void SetImage(TreeNode tn, int i)
        {
            tn.ImageIndex = i;
            tn.SelectedImageIndex = i;
        }

        public TreeView GetTreeView()
        {
            return tv;
        }

        private void TestForUnlocked()
        {
            // Descriptor leaves older than 365 days, or unlocked ones, map to StateA (image 1);
            // other leaves map to StateB (image 0). Nodes without a descriptor are StateA only
            // when they have no children.
            TriState.Run(
                node => {
                    var descriptor = node.Tag as Descriptor;
                    if (descriptor is object)
                    {
                        if ((DateTime.Now - descriptor.Date).TotalDays > 365)
                            return TreeNodeState.StateA;
                        else
                            if (descriptor.IsUnlocked)
                            return TreeNodeState.StateA;
                        else
                            return TreeNodeState.StateB;
                    }

                    if (node.Nodes.Count == 0)
                        return TreeNodeState.StateA;
                    else
                        return TreeNodeState.StateB;

                },
                Update);
            // Counts the tagged nodes; after load only descriptor leaves still carry a tag.
            l2.Text = TriState.CollectNodesWithTags().Count.ToString();
        }

        /// <summary>
        /// Expands the tree down to the selected descriptor, or to the latest one
        /// </summary>
        private void ExpandNodes()
        {
            tv.CollapseAll();

            List<TreeNode> nodeList = TriState.CollectNodesWithTags();
            List<TreeNode> nodes = new List<TreeNode>();

            // The cast assumes every tagged node holds a Descriptor, which holds only once
            // AttachDayReports has cleared the day tags.
            foreach (TreeNode node in nodeList.OrderBy(a => ((Descriptor)a.Tag).Date))
            {
                nodes.Add(node);
            }

            TreeNode targetNode = null;
            if (descriptor == null)
            {
                // With no preset selection the newest report is chosen; for example, with reports
                // of 3 and 40 days ago, the 3-day-old one is selected.
                targetNode = nodes.LastOrDefault();
            }
            else
            {
                targetNode = nodes.Where(a => a.Tag!=null && a.Tag.Equals (descriptor)).FirstOrDefault();
            }

            tv.SelectedNode = targetNode;

            if (targetNode == null)
                return;

            targetNode.Expand();
            targetNode.EnsureVisible();

            // Expanding each ancestor up to the root makes the target visible however deep it
            // sits.
            var parent = targetNode.Parent;
            while (parent is object)
            {
                parent.Expand();
                parent = parent.Parent;
            }
        }

        /// <summary>
        /// First situation is when there are descriptors
        /// In this case the tree is constructed to cover all the dates, not just those in the data
        /// </summary>
        private bool CreateCalendar()
        {
            // Returns false when there is nothing to show, so OnLoad skips every later step and
            // the tree stays empty.
            if (FRoots == null || FRoots.Count == 0)
                return false;

            DateTime earliest = FRoots.Min(a => a.Date);
            DateTime latest = FRoots.Max(a => a.Date);

            int firstYear = earliest.Date.Year;
            int lastYear = latest.Date.Year;

            var exitForLoops = false;

            // The range runs from the earliest report's year to the latest report's year and stops
            // at today. A day after today sets exitForLoops, which ends all three loops.
            for (int year = firstYear; year <= lastYear; year++)
            {
                if (exitForLoops)
                    break;

                TreeNode nodeYear = new TreeNode($"{year}");
                tv.Nodes.Add(nodeYear);

                for (int month = 1; month <= 12; month++)
                {
                    if (exitForLoops)
                        break;

                    // The fixed year only serves to format the month name; with the invariant
                    // culture the names are English whatever the system language.
                    DateTime date = new DateTime(2010, month, 1);
                    TreeNode nodeMonth = new TreeNode(date.ToString("MMMM", CultureInfo.InvariantCulture));

                    // The month node is added before its days are checked, so the month after the
                    // current one can end up empty; RemoveEmptyNodes prunes it later.
                    nodeYear.Nodes.Add(nodeMonth);

                    int days = DateTime.DaysInMonth(year, month);
                    DateTime firstDay = new DateTime(year, month, 1);
                    DateTime lastDay = new DateTime(year, month, days);

                    for (int day = 1; day <= days; day++)
                    {
                        var dt = new DateTime(year, month, day);
                        if (dt > DateTime.Now)
                        {
                            exitForLoops = true;
                            break;
                        }

                        TreeNode nodeDay = new TreeNode($"{day}");
                        nodeMonth.Nodes.Add(nodeDay);
                        // Each day node is marked with a DateTag so DetectEvaluationClearances can
                        // find it and AttachDayReports can match reports to it.
                        nodeDay.Tag = new DateTag { Year = year, Month = month, Day = day };
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// attach the descriptors to their day nodes
        /// </summary>
        private void DetectEvaluationClearances()
        {
            // A separate processor is used here, and at this point the only tagged nodes are the
            // day nodes carrying a DateTag.
            var triState = new TreeTriStateProcessor(tv.Nodes);
            var nodesWithData = triState.CollectNodesWithTags();
            nodesWithData.ForEach(cn => AttachDayReports(cn));
        }

        /// <summary>
        /// remove the nodes without children, first the days, then the months, then the years
        /// </summary>
        private void RemoveEmptyNodes()
        {
            // Levels are pruned from deepest to shallowest, so a month whose days were all removed
            // in one pass is itself empty in the next pass and gets removed.
            int nestingLevel = 2;
            while (nestingLevel != -1)
            {
                // ToList takes a snapshot before any Remove call, so removing nodes does not
                // disturb the sequence being enumerated.
                TreeTriStateProcessor.GetNodes(tv.Nodes)
                    .Where(a => TreeTriStateProcessor.GetNodeNesting(a) == nestingLevel)
                    .ToList()
                    .ForEach(a =>
                    {
                        if (a.Nodes.Count == 0)
                            a.Remove();
                    });
                nestingLevel--;
            }
        }

        private void OnLoad(object sender, EventArgs e)
        {
            try
            {
                if (!CreateCalendar())
                    return;

                // The order matters: reports must be attached before pruning, otherwise every day
                // would be removed; images must be set before ExpandNodes and UpdateRemoveButton,
                // because UpdateRemoveButton reads image index 1.
                DetectEvaluationClearances();
                RemoveEmptyNodes();
                TestForUnlocked();
                ExpandNodes();
                UpdateRemoveButton();
            }
            catch (Exception e2)
            {
                Log.AddMessage(MessClass.Error, "OnLoad " + e2.Message + LanguageString.StackTrace + e2.StackTrace);
            }
        }

        private void UpdateRemoveButton()
        {
            // The remove button is enabled only when at least one checked report is older than a
            // year.
            bPaste.Enabled = CollectSelected().Count > 0;
        }

        /// <summary>
        /// checked nodes (ImageIndex 1) holding a descriptor older than a year
        /// </summary>
        private List<Descriptor> CollectSelected()
        {
            // A node counts when its image index is 1 and it holds a descriptor more than 365 days
            // old. A report unlocked 10 days ago also shows image 1 but is left out, while one
            // from 400 days ago is included. On an exception the error is logged and null is
            // returned.
            try
            {
                List<TreeNode> all = TreeTriStateProcessor.GetNodes(tv.Nodes);
                List<TreeNode> dates = all.Where(a => a.ImageIndex == 1).ToList();
                List<Descriptor> descriptors;

                if (dates.Count == 0)
                    descriptors = new List<Descriptor>();
                else
                    descriptors = dates.Where(a => a.Tag is Descriptor && (DateTime.Now - ((Descriptor)a.Tag).Date).TotalDays > 365).Select(a => a.Tag as Descriptor).ToList();

                return descriptors;
            }
            catch (Exception e)
            {
                Log.AddMessage(MessClass.Error, LanguageString.Exception + e.Message + LanguageString.StackTrace + e.StackTrace);
            }
            return null;
        }

        private void OnDrag(object sender, ItemDragEventArgs e)
        {
            var item = ((TreeNode)e.Item);
            // Only nodes showing image 1 can be dragged; any other node clears FDraggedNode, so a
            // later drop does nothing.
            if (item.ImageIndex != 1)
            {
                FDraggedNode = null;
                return;
            }
            FDraggedNode = item;
            DoDragDrop(e.Item, DragDropEffects.Copy);
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.AllowedEffect; // let the drag-drop continue
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // The drop is handled on the form, so the node is removed only if the cursor is
                // over the bin picture at release. The dragged node is removed with all of its
                // children, then the tree is pruned and the images are recomputed.
                if (MouseIsOverControl(pbDel) && FDraggedNode != null)
                {
                    FDraggedNode.Remove();
                    RemoveEmptyNodes();
                    TestForUnlocked();
                    bSave.Enabled = true;
                }
            }
            catch (Exception e2)
            {
                Log.AddMessage(MessClass.Error, LanguageString.Exception + e2.Message + LanguageString.StackTrace + e2.StackTrace);
            }
        }

        /// <summary>
        /// The descriptors still attached as leaves, meaning what is left after the user's
        /// removals.
        /// </summary>
        public List<Descriptor> CollectResultData()
        {
            var allTags = TriState.CollectNodesWithTags();
            return allTags.Select(a => (Descriptor)a.Tag).ToList();
        }

        public bool MouseIsOverControl(Control c)
        {
            // Control.MousePosition is in screen coordinates, so it is converted to the control's
            // client coordinates before the hit test.
            return c.ClientRectangle.Contains(c.PointToClient(Control.MousePosition));
        }


        private void OnSelect(object sender, EventArgs e)
        {
            // Handles a double-click. A node without a descriptor sets Selected to null, yet the
            // form still closes and reports Select.
            if (tv.SelectedNode == null)
                return;
            var descriptor = tv.SelectedNode.Tag as Descriptor;
            Selected = descriptor;
            Close();
            if (this.Act == null)
                return;
            Act(this, ClearanceManagerAction.Select);
        }

        private void OnRemoveReports(object sender, EventArgs e)
        {
            try
            {
                List<Descriptor> descriptors = this.CollectSelected();
                if (descriptors.Count > 0)
                {
                    if (MessageBox.Show(LanguageString.Remove_report, LanguageString.Are_you_sure, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {
                        // Each descriptor is removed through the treeNode reference set in
                        // AttachDayReports. Only Yes removes anything; the refresh that follows runs
                        // whatever the answer.
                        descriptors.ForEach(d => d.treeNode.Remove());
                    }
                    RemoveEmptyNodes();
                    TestForUnlocked();
                    UpdateRemoveButton();
                    bSave.Enabled = true;
                }
            }
            catch (Exception e2)
            {
                this.Log.AddMessage(MessClass.Error, LanguageString.Exception + e2.Message + LanguageString.StackTrace + e2.StackTrace);
            }
        }

        private void OnSave()
        {
            if (Act != null)
                Act(this, ClearanceManagerAction.Save);
        }

        private void OnEnd(object sender, EventArgs e)
        {
            // The Save callback runs before Close, so the caller can still read CollectResultData
            // from the live tree.
            OnSave();
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides the layout, the DragOver handler selects the node under the cursor, and the
        /// form's own DragEnter handler allows copy drops, so the bin picture outside the tree can
        /// receive the drop.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClearancesForm));
            this.tv = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.label5 = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.txtReportsFound = new System.Windows.Forms.ToolStripStatusLabel();
            this.l2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.txtNodesFound = new System.Windows.Forms.ToolStripStatusLabel();
            this.l1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.bPaste = new System.Windows.Forms.Button();
            this.bSave = new System.Windows.Forms.Button();
            this.pbDel = new System.Windows.Forms.PictureBox();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDel)).BeginInit();
            this.SuspendLayout();
            // 
            // tv
            // 
            this.tv.AllowDrop = true;
            this.tv.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tv.ImageIndex = 0;
            this.tv.ImageList = this.imageList;
            this.tv.Location = new System.Drawing.Point(1, 29);
            this.tv.Name = "tv";
            this.tv.SelectedImageIndex = 0;
            this.tv.Size = new System.Drawing.Size(385, 417);
            this.tv.TabIndex = 0;
            this.tv.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.OnDrag);
            this.tv.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            this.tv.DragOver += new System.Windows.Forms.DragEventHandler(delegate (object a, DragEventArgs v) {
                Point p = tv.PointToClient(new Point(v.X, v.Y));
                tv.SelectedNode = tv.GetNodeAt(p);
            });
            this.tv.DoubleClick += new System.EventHandler(this.OnSelect);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "chart_organisation_hierarchy.png");
            this.imageList.Images.SetKeyName(1, "checkbox_checked.png");
            this.imageList.Images.SetKeyName(2, "Unchecked.bmp");
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 9);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(218, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = "sUncheck branches to not create reports";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.txtReportsFound,
            this.l2,
            this.txtNodesFound,
            this.l1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 449);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(453, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // txtReportsFound
            // 
            this.txtReportsFound.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.txtReportsFound.Name = "txtReportsFound";
            this.txtReportsFound.Size = new System.Drawing.Size(37, 17);
            this.txtReportsFound.Text = "Docs";
            // 
            // l2
            // 
            this.l2.Name = "l2";
            this.l2.Size = new System.Drawing.Size(13, 17);
            this.l2.Text = "l2";
            // 
            // txtNodesFound
            // 
            this.txtNodesFound.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.txtNodesFound.Margin = new System.Windows.Forms.Padding(10, 3, 0, 2);
            this.txtNodesFound.Name = "txtNodesFound";
            this.txtNodesFound.Size = new System.Drawing.Size(56, 17);
            this.txtNodesFound.Text = "Events";
            // 
            // l1
            // 
            this.l1.Name = "l1";
            this.l1.Size = new System.Drawing.Size(74, 17);
            this.l1.Text = "toolStripStatusLabel1";
            // 
            // bPaste
            // 
            this.bPaste.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bPaste.Enabled = false;
            this.bPaste.Image = ((System.Drawing.Image)(resources.GetObject("bPaste.Image")));
            this.bPaste.Location = new System.Drawing.Point(394, 187);
            this.bPaste.Name = "bPaste";
            this.bPaste.Size = new System.Drawing.Size(52, 87);
            this.bPaste.TabIndex = 2;
            this.bPaste.Text = "sRemove reports from current selection";
            this.bPaste.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.bPaste.UseVisualStyleBackColor = true;
            this.bPaste.Click += new System.EventHandler(this.OnRemoveReports);
            // 
            // bSave
            // 
            this.bSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bSave.Enabled = false;
            this.bSave.Image = ((System.Drawing.Image)(resources.GetObject("bSave.Image")));
            this.bSave.Location = new System.Drawing.Point(394, 99);
            this.bSave.Name = "bSave";
            this.bSave.Size = new System.Drawing.Size(52, 69);
            this.bSave.TabIndex = 5;
            this.bSave.Text = "sSave results";
            this.bSave.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.bSave.UseVisualStyleBackColor = true;
            this.bSave.Click += new System.EventHandler(this.OnEnd);
            // 
            // pbDel
            // 
            this.pbDel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbDel.Image = ((System.Drawing.Image)(resources.GetObject("pbDel.Image")));
            this.pbDel.Location = new System.Drawing.Point(395, 29);
            this.pbDel.Name = "pbDel";
            this.pbDel.Size = new System.Drawing.Size(52, 54);
            this.pbDel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbDel.TabIndex = 1;
            this.pbDel.TabStop = false;
            // 
            // ClearancesForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(453, 471);
            this.Controls.Add(this.bSave);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.bPaste);
            this.Controls.Add(this.pbDel);
            this.Controls.Add(this.tv);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ClearancesForm";
            this.Text = "Clearance Evaluator";
            this.Load += new System.EventHandler(this.OnLoad);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(delegate (object a, DragEventArgs v) { v.Effect = DragDropEffects.Copy; });
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void Update(TreeNode node, TreeNodeState state)
        {
            // Image 1 is what CollectSelected and OnDrag test for, so this mapping decides which
            // nodes can be removed.
            switch (state)
            {
                case TreeNodeState.StateA:
                    SetImage(node, 1);
                    break;
                case TreeNodeState.StateB:
                    SetImage(node, 0);
                    break;
                case TreeNodeState.StateA_B:
                    SetImage(node, 2);
                    break;
            }
        }

        /// <summary>
        /// Add the descriptors of the day as leaf nodes.
        /// </summary>
        /// <param name="tn"></param>
        void AttachDayReports(TreeNode tn)
        {
            // Tags the day node's reports as leaves, then clears the day's DateTag so that only
            // descriptor leaves carry tags afterwards.
            var tag = tn.Tag as DateTag;
            var dayReports = FRoots.Where(r => r.Date.Year == tag.Year && r.Date.Month == tag.Month && r.Date.Day == tag.Day);
            tn.Tag = null;

            dayReports.ToList().ForEach(report =>
            {
                var reportNode = new TreeNode((report.Tag != null) ? report.Tag.ToString() : report.ToString()) { Tag = report};
                tn.Nodes.Add(reportNode);
                // This back-reference lets OnRemoveReports remove a report's node directly from the
                // descriptor.
                report.treeNode = reportNode;
            });
        }

        private sealed class DateTag
        {
            public int Year;
            public int Month;
            public int Day;
        }
    }
}
