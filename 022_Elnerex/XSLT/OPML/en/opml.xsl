<?xml version="1.0" encoding="utf-8"?>
<!-- Send as OPML: the map's XML (ap:Map, with the selected branches under ap:OneTopic) as an OPML outline. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:ap="http://schemas.elnerex.com/MindManager/Application/2003" exclude-result-prefixes="ap">
  <xsl:output method="xml" indent="yes" encoding="utf-8"/>
  <xsl:template match="/ap:Map">
    <opml version="2.0">
      <head><title><xsl:value-of select="ap:OneTopic/ap:Topic/ap:Text/@PlainText"/></title></head>
      <body><xsl:apply-templates select="ap:OneTopic/ap:Topic"/></body>
    </opml>
  </xsl:template>
  <xsl:template match="ap:Topic">
    <outline text="{ap:Text/@PlainText}">
      <xsl:if test="ap:NotesGroup/ap:NotesXhtmlData/@PreviewPlainText">
        <xsl:attribute name="_note"><xsl:value-of select="ap:NotesGroup/ap:NotesXhtmlData/@PreviewPlainText"/></xsl:attribute>
      </xsl:if>
      <xsl:apply-templates select="ap:SubTopics/ap:Topic"/>
    </outline>
  </xsl:template>
</xsl:stylesheet>
