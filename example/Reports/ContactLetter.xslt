<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" />
  <xsl:template match="/">
    <xsl:for-each select="ContactLetter/Contact">Dear <xsl:value-of select="FirstName" /> <xsl:text> </xsl:text><xsl:value-of select="LastName" /> (<xsl:value-of select="EMail" />)</xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
