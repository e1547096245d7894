/*
 * Fills a WinForms TreeView with one top-level node per AI provider. Gemini activity is grouped
 * into year, month and day levels by asking GeminiConverter for each level in turn, passing the
 * start of the parent period. ChatGPT and Claude data arrive from their converters already
 * grouped, so those trees have one group level followed by one node per conversation. Group nodes
 * carry their grouping object in Tag, and conversation nodes carry the source conversation. Each
 * method wraps its changes in BeginUpdate and EndUpdate so the control does not redraw per node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AIChatViewer
{
    public class NodeGenerator
    {
        public void makeGeminiNode(TreeView treeView1, List<GeminiActivity> geminidata)
        {
            // Unlike the other two methods there is no empty check, so the Gemini root is added
            // whenever this runs, even with no activity.
            GeminiConverter gconverter = new GeminiConverter();

            treeView1.BeginUpdate();
            // 階層の第0階層（Geminiの会話）を追加する。
            TreeNode rootNode = new TreeNode(Localizer.Get("tree.provider.gemini"));
            treeView1.Nodes.Add(rootNode);
            List<TreeNodeData> getYearNode = gconverter.getYearTreeData(geminidata);
            foreach (var year in getYearNode)
            {
                TreeNode yearnode = new TreeNode(TreeLabelFormatter.FormatNodeLabel(year.Year, year.Month, year.Day, year.count));
                yearnode.Tag = year;
                rootNode.Nodes.Add(yearnode);
                // Months of a year are requested by passing the first day of that year, and days
                // of a month by passing the first day of that month.
                DateTime YearStart = new DateTime(year.Year, 1, 1);
                List<TreeNodeData> getMonthNode = gconverter.getMonthTreeData(YearStart, geminidata);
                foreach (var month in getMonthNode)
                {
                    TreeNode monthnode = new TreeNode(TreeLabelFormatter.FormatNodeLabel(month.Year, month.Month, month.Day, month.count));
                    monthnode.Tag = month;
                    yearnode.Nodes.Add(monthnode);
                    DateTime MonthStart = new DateTime(month.Year, month.Month, 1);
                    List<TreeNodeData> dayNode = gconverter.getDayTreeData(MonthStart, geminidata);
                    foreach (var day in dayNode)
                    {
                        TreeNode daynode = new TreeNode(TreeLabelFormatter.FormatNodeLabel(day.Year, day.Month, day.Day, day.count));
                        daynode.Tag = day;
                        monthnode.Nodes.Add(daynode);
                    }

                }
            }
            rootNode.Expand();
            treeView1.EndUpdate();
        }
        public void makeGPTNode(TreeView treeView1,List<ChatSession> gptdata)
        {
            if(gptdata ==null || gptdata.Count==0)
            { 
                return;
            }
            GPTConverter gconverter = new GPTConverter();


            List<TreeNodeGPTData> gptNodeData = gconverter.getRootTreeData(gptdata);
            treeView1.BeginUpdate();
            // 階層の第0階層（ChatGPTノード）を追加する。
            TreeNode rootNode = new TreeNode(Localizer.Get("tree.provider.chatGpt"));
            treeView1.Nodes.Add(rootNode);

            foreach (var year in gptNodeData)
            {
                // Day 0 makes the label a month label when Month is set, or a year label when
                // Month is 0.
                TreeNode yearnode = new TreeNode(TreeLabelFormatter.FormatNodeLabel(year.Year, year.Month, 0, year.count));
                yearnode.Tag = year;
                rootNode.Nodes.Add(yearnode);
                
                foreach (var item in year.Items)
                {
                    string datePrefix = "";
                    
                    // データから最終更新日時を取得
                    var dt = item.GetLastActiveDate();
                    if (dt.HasValue)
                    {
                        // A last-active time of month 3, day 5, 14:07 gives the prefix [03/05
                        // 14:07]. The slash is the current culture's date separator, and sessions
                        // without a date get no prefix.
                        datePrefix = string.Format("[{0:MM/dd HH:mm}] ", dt.Value);
                    }

                    TreeNode itemnode = new TreeNode(datePrefix + item.Title);
                    itemnode.Tag = item; // 中身(ChatSession)は元のデータをそのまま持たせる
                    yearnode.Nodes.Add(itemnode);
                }
            }
            rootNode.Expand();
            // Only the root and the first group in converter order are expanded; the guard covers
            // a converter that returns no groups.
            if (rootNode.Nodes.Count > 0)
            {
                rootNode.Nodes[0].Expand();
            }
            treeView1.EndUpdate();
        }

        public void makeClaudeNode(TreeView treeView1, List<ClaudeConversation> claudeData)
        {
            if (claudeData == null || claudeData.Count == 0)
                return;

            var claudeConverter = new ClaudeConverter();
            var claudeNodeData = claudeConverter.GetRootTreeData(claudeData);

            treeView1.BeginUpdate();
            var rootNode = new TreeNode(Localizer.Get("tree.provider.claude"));
            treeView1.Nodes.Add(rootNode);

            foreach (var year in claudeNodeData)
            {
                var yearnode = new TreeNode(TreeLabelFormatter.FormatNodeLabel(year.Year, year.Month, 0, year.count));
                yearnode.Tag = year;
                rootNode.Nodes.Add(yearnode);

                foreach (var item in year.Items)
                {
                    var dt = item.GetLastActiveDate();
                    // Same prefix rule as ChatGPT, but the node text uses the conversation's Name.
                    string datePrefix = dt.HasValue ? $"[{dt.Value:MM/dd HH:mm}] " : "";
                    var itemnode = new TreeNode(datePrefix + item.Name);
                    itemnode.Tag = item;
                    yearnode.Nodes.Add(itemnode);
                }
            }
            rootNode.Expand();
            if (rootNode.Nodes.Count > 0)
            {
                rootNode.Nodes[0].Expand();
            }
            treeView1.EndUpdate();
        }
    }
}
